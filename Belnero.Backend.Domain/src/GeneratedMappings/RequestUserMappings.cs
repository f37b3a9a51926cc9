/*
 * Copies user, company, job, contact, menu and product request objects onto domain entities
 * through Apply and MapTo pairs, where MapTo creates an empty entity and calls the matching Apply
 * method. A nested request object is written into the target's existing navigation object, and one
 * is created only if the target has none. A null nested object is skipped, so the target keeps its
 * current reference. A collection that is present is rebuilt as a new list with null items
 * dropped, and that list replaces the target's collection. A null collection leaves the target's
 * collection as it is. User and UserCompanyJob call into each other, and Menu calls itself for its
 * children, so recursion goes as deep as the request objects nest.
 */
using System;
using System.Collections.Generic;
using Belnero.Backend.Domain.Entities;
using Belnero.Shared.Request.Company;
using Belnero.Shared.Request.Document;
using Belnero.Shared.Request.Menu;
using Belnero.Shared.Request.Product;
using Belnero.Shared.Request.User;
using Belnero.Shared.Request.UserCompanyJob;

/// <summary>
/// Empty subclasses of User declared in the global namespace. Because the User mappings are
/// extension methods on User, they also apply to instances of these two types.
/// </summary>
public class UserFromRegister : User;
public class UserFromUpdate : User;

namespace Belnero.Backend.GeneratedMappings
{
    public static class RequestUserToUserMappingExtensions_9D1C90EF
    {
        /// <summary>
        /// Copies scalar properties unconditionally and applies nested objects only when they are
        /// present. For example, if IdAddress is 5 and Address is null, target.IdAddress becomes 5
        /// while target.Address keeps whatever object it already referenced.
        /// </summary>
        public static void ApplyFromRequestUser(this User target, RequestUser source)
        {
            ArgumentNullException.ThrowIfNull(target);
            ArgumentNullException.ThrowIfNull(source);

            target.Name = source.Name;
            target.Email = source.Email;
            target.UserIdentifier = source.UserIdentifier;
            if (source.Status is not null)
            {
                // The ??= keeps the target's existing Status instance when it has one, so any
                // other reference to that object sees the new values. A new instance is created
                // only when the slot is null. The same pattern is used for Address, Document,
                // CurrentCompany and Job below.
                target.Status ??= new Status();
                target.Status.ApplyFromRequestStatus(source.Status);
            }
            target.IdAddress = source.IdAddress;
            if (source.Address is not null)
            {
                target.Address ??= new Address();
                target.Address.ApplyFromRequestAddress(source.Address);
            }
            target.IdDocument = source.IdDocument;
            if (source.Document is not null)
            {
                target.Document ??= new Document();
                target.Document.ApplyFromRequestDocument(source.Document);
            }
            target.CurrentCompanyId = source.CurrentCompanyId;
            if (source.CurrentCompany is not null)
            {
                target.CurrentCompany ??= new Company();
                target.CurrentCompany.ApplyFromRequestCompany(source.CurrentCompany);
            }
            target.JobId = source.JobId;
            if (source.Job is not null)
            {
                target.Job ??= new Job();
                target.Job.ApplyFromRequestJob(source.Job);
            }
            target.Password = source.Password;
            // Present-but-empty and null are handled differently. An empty request list gives the
            // target an empty list, while a null list leaves target.UserCompanies unchanged. With
            // three items where one is null, the target receives a new two-item list.
            if (source.UserCompanies != null)
            {
                var userCompanies = new List<UserCompanyJob>();
                foreach (var requestUserCompany in source.UserCompanies)
                {
                    if (requestUserCompany is null)
                    {
                        continue;
                    }

                    // Every item becomes a brand-new UserCompanyJob instead of being matched
                    // against existing entries. Its nested User is mapped back through
                    // ApplyFromRequestUser, which maps that user's own UserCompanies in turn.
                    var userCompany = new UserCompanyJob();
                    userCompany.ApplyFromRequestUserCompanyJob(requestUserCompany);
                    userCompanies.Add(userCompany);
                }
                target.UserCompanies = userCompanies;
            }
            target.ContextVersion = source.ContextVersion;
            // Id, RegisterDate and Active are taken from the request, so applying it to a loaded
            // user replaces that user's key and registration date with the request's values.
            target.Id = source.Id;
            target.RegisterDate = source.RegisterDate;
            target.Active = source.Active;
        }

        public static User MapToUser(this RequestUser source)
        {
            ArgumentNullException.ThrowIfNull(source);
            var user = new User();
            user.ApplyFromRequestUser(source);
            return user;
        }
    }

    public static class RequestUserCompanyJobToUserCompanyJobMappingExtensions_2104F811
    {
        /// <summary>
        /// Sets the three keys unconditionally and applies the nested User, Company and Job only
        /// when each is present. Existing nested instances on the target are reused rather than
        /// replaced.
        /// </summary>
        public static void ApplyFromRequestUserCompanyJob(
            this UserCompanyJob target,
            RequestUserCompanyJob source)
        {
            ArgumentNullException.ThrowIfNull(target);
            ArgumentNullException.ThrowIfNull(source);

            target.UserId = source.UserId;
            if (source.User is not null)
            {
                target.User ??= new User();
                target.User.ApplyFromRequestUser(source.User);
            }
            target.CompanyId = source.CompanyId;
            if (source.Company is not null)
            {
                target.Company ??= new Company();
                target.Company.ApplyFromRequestCompany(source.Company);
            }
            target.JobId = source.JobId;
            if (source.Job is not null)
            {
                target.Job ??= new Job();
                target.Job.ApplyFromRequestJob(source.Job);
            }
        }

        public static UserCompanyJob MapToUserCompanyJob(this RequestUserCompanyJob source)
        {
            ArgumentNullException.ThrowIfNull(source);
            var userCompanyJob = new UserCompanyJob();
            userCompanyJob.ApplyFromRequestUserCompanyJob(source);
            return userCompanyJob;
        }
    }

    public static class RequestStatusToStatusMappingExtensions_771867FF
    {
        /// <summary>
        /// Straight field copy that includes Id and Active. ApplyFromRequestUser reaches it only
        /// when the user request carries a Status.
        /// </summary>
        public static void ApplyFromRequestStatus(
            this Status target,
            RequestStatus source)
        {
            ArgumentNullException.ThrowIfNull(target);
            ArgumentNullException.ThrowIfNull(source);

            target.Code = source.Code;
            target.Name = source.Name;
            target.Description = source.Description;
            target.Id = source.Id;
            target.Active = source.Active;
        }

        public static Status MapToStatus(this RequestStatus source)
        {
            ArgumentNullException.ThrowIfNull(source);
            var status = new Status();
            status.ApplyFromRequestStatus(source);
            return status;
        }
    }

    public static class RequestPhoneToPhoneMappingExtensions_2C666C8B
    {
        /// <summary>
        /// Copies the number, extension and Id. ApplyFromRequestCompanyPhone also calls this method
        /// when its request carries a Phone.
        /// </summary>
        public static void ApplyFromRequestPhone(
            this Phone target,
            RequestPhone source)
        {
            ArgumentNullException.ThrowIfNull(target);
            ArgumentNullException.ThrowIfNull(source);

            target.Number = source.Number;
            target.Extension = source.Extension;
            target.Id = source.Id;
        }

        public static Phone MapToPhone(this RequestPhone source)
        {
            ArgumentNullException.ThrowIfNull(source);
            var phone = new Phone();
            phone.ApplyFromRequestPhone(source);
            return phone;
        }
    }

    public static class RequestEmailToEmailMappingExtensions_0241FA33
    {
        /// <summary>
        /// Copies the address string and Id. Both the user email and company email mappings call
        /// this method for their nested Email.
        /// </summary>
        public static void ApplyFromRequestEmail(
            this Email target,
            RequestEmail source)
        {
            ArgumentNullException.ThrowIfNull(target);
            ArgumentNullException.ThrowIfNull(source);

            target.Address = source.Address;
            target.Id = source.Id;
        }

        public static Email MapToEmail(this RequestEmail source)
        {
            ArgumentNullException.ThrowIfNull(source);
            var email = new Email();
            email.ApplyFromRequestEmail(source);
            return email;
        }
    }

    public static class RequestAddressToAddressMappingExtensions_64765372
    {
        /// <summary>
        /// Every field except Complement is overwritten, even when the request value is null.
        /// </summary>
        public static void ApplyFromRequestAddress(
            this Address target,
            Belnero.Shared.Request.Address.RequestAddress source)
        {
            ArgumentNullException.ThrowIfNull(target);
            ArgumentNullException.ThrowIfNull(source);

            target.Street = source.Street;
            target.Number = source.Number;
            // Complement is the one conditional field. When the request's Complement is null, the
            // target's existing value stays, so a null here never clears it.
            if (source.Complement != null)
            {
                target.Complement = source.Complement;
            }
            target.Neighborhood = source.Neighborhood;
            target.City = source.City;
            target.State = source.State;
            target.Country = source.Country;
            target.ZipCode = source.ZipCode;
        }

        public static Address MapToAddress(this Belnero.Shared.Request.Address.RequestAddress source)
        {
            ArgumentNullException.ThrowIfNull(source);
            var address = new Address();
            address.ApplyFromRequestAddress(source);
            return address;
        }
    }

    public static class RequestDocumentToDocumentMappingExtensions_A1E06C01
    {
        /// <summary>
        /// Copies the document fields without an Id, unlike Status, Phone or Email, so the target's
        /// existing key is preserved.
        /// </summary>
        public static void ApplyFromRequestDocument(
            this Document target,
            RequestDocument source)
        {
            ArgumentNullException.ThrowIfNull(target);
            ArgumentNullException.ThrowIfNull(source);

            target.Type = source.Type;
            target.Number = source.Number;
            target.Issuer = source.Issuer;
            target.IssueDate = source.IssueDate;
            target.Country = source.Country;
            target.State = source.State;
            target.BirthDate = source.BirthDate;
        }

        public static Document MapToDocument(this RequestDocument source)
        {
            ArgumentNullException.ThrowIfNull(source);
            var document = new Document();
            document.ApplyFromRequestDocument(source);
            return document;
        }
    }

    public static class RequestJobToJobMappingExtensions_0FE7AE77
    {
        /// <summary>
        /// Every job attribute is copied independently. MinSalary and MaxSalary are assigned as
        /// sent, without checking their order against each other.
        /// </summary>
        public static void ApplyFromRequestJob(
            this Job target,
            Belnero.Shared.Request.Job.RequestJob source)
        {
            ArgumentNullException.ThrowIfNull(target);
            ArgumentNullException.ThrowIfNull(source);

            target.Name = source.Name;
            target.Code = source.Code;
            target.Description = source.Description;
            target.Department = source.Department;
            target.Level = source.Level;
            target.JobType = source.JobType;
            target.SalaryGrade = source.SalaryGrade;
            target.MinSalary = source.MinSalary;
            target.MaxSalary = source.MaxSalary;
            target.RequiredExperienceYears = source.RequiredExperienceYears;
            target.RequiredEducation = source.RequiredEducation;
            target.SkillsRequired = source.SkillsRequired;
            target.Responsibilities = source.Responsibilities;
            target.IsStatusActive = source.IsStatusActive;
            target.DisplayOrder = source.DisplayOrder;
            target.Notes = source.Notes;
            target.CompanyId = source.CompanyId;
            target.Id = source.Id;
        }

        public static Job MapToJob(this Belnero.Shared.Request.Job.RequestJob source)
        {
            ArgumentNullException.ThrowIfNull(source);
            var job = new Job();
            job.ApplyFromRequestJob(source);
            return job;
        }
    }

    public static class RequestJobAssignmentToJobAssignmentMappingExtensions_DFEDE944
    {
        /// <summary>
        /// Copies the job and user keys, the agreed salary, both dates and Id. EndDate is assigned
        /// as sent, including when it is empty.
        /// </summary>
        public static void ApplyFromRequestJobAssignment(
            this JobAssignment target,
            Belnero.Shared.Request.JobAssignment.RequestJobAssignment source)
        {
            ArgumentNullException.ThrowIfNull(target);
            ArgumentNullException.ThrowIfNull(source);

            target.JobId = source.JobId;
            target.IdUser = source.IdUser;
            target.AgreedSalary = source.AgreedSalary;
            target.StartDate = source.StartDate;
            target.EndDate = source.EndDate;
            target.Id = source.Id;
        }

        public static JobAssignment MapToJobAssignment(
            this Belnero.Shared.Request.JobAssignment.RequestJobAssignment source)
        {
            ArgumentNullException.ThrowIfNull(source);
            var jobAssignment = new JobAssignment();
            jobAssignment.ApplyFromRequestJobAssignment(source);
            return jobAssignment;
        }
    }

    public static class RequestCompanyToCompanyMappingExtensions_7FB0FD0B
    {
        /// <summary>
        /// Email and Phone are plain assignments here and are not routed through
        /// ApplyFromRequestEmail or ApplyFromRequestPhone. No Id is copied, so the target's key is
        /// preserved.
        /// </summary>
        public static void ApplyFromRequestCompany(
            this Company target,
            RequestCompany source)
        {
            ArgumentNullException.ThrowIfNull(target);
            ArgumentNullException.ThrowIfNull(source);

            target.CorporateName = source.CorporateName;
            target.TradeName = source.TradeName;
            target.Email = source.Email;
            target.Phone = source.Phone;
            target.ExternalReference = source.ExternalReference;
            target.SubscriptionStatus = source.SubscriptionStatus;
            target.SubscriptionProvider = source.SubscriptionProvider;
            target.SubscriptionProviderId = source.SubscriptionProviderId;
            target.IdUserOwner = source.IdUserOwner;
            target.Website = source.Website;
            target.Active = source.Active;
        }

        public static Company MapToCompany(this RequestCompany source)
        {
            ArgumentNullException.ThrowIfNull(source);
            var company = new Company();
            company.ApplyFromRequestCompany(source);
            return company;
        }
    }

    public static class RequestRoleToRoleMappingExtensions_96C4EB8C
    {
        /// <summary>
        /// Copies only the name and Id.
        /// </summary>
        public static void ApplyFromRequestRole(
            this Role target,
            Belnero.Shared.Request.Role.RequestRole source)
        {
            ArgumentNullException.ThrowIfNull(target);
            ArgumentNullException.ThrowIfNull(source);

            target.Name = source.Name;
            target.Id = source.Id;
        }

        public static Role MapToRole(this Belnero.Shared.Request.Role.RequestRole source)
        {
            ArgumentNullException.ThrowIfNull(source);
            var role = new Role();
            role.ApplyFromRequestRole(source);
            return role;
        }
    }

    public static class RequestUserEmailToUserEmailMappingExtensions_CAC39E75
    {
        /// <summary>
        /// Sets both keys, applies the nested Email only when it is present, then sets EmailType.
        /// Same reuse-or-create rule as for users.
        /// </summary>
        public static void ApplyFromRequestUserEmail(
            this UserEmail target,
            RequestUserEmail source)
        {
            ArgumentNullException.ThrowIfNull(target);
            ArgumentNullException.ThrowIfNull(source);

            target.UserId = source.UserId;
            target.EmailId = source.EmailId;
            if (source.Email is not null)
            {
                target.Email ??= new Email();
                target.Email.ApplyFromRequestEmail(source.Email);
            }
            target.EmailType = source.EmailType;
        }

        public static UserEmail MapToUserEmail(this RequestUserEmail source)
        {
            ArgumentNullException.ThrowIfNull(source);
            var userEmail = new UserEmail();
            userEmail.ApplyFromRequestUserEmail(source);
            return userEmail;
        }
    }

    public static class RequestCompanyEmailToCompanyEmailMappingExtensions_D53B4BB1
    {
        /// <summary>
        /// Same pattern as the user email mapping, keyed by CompanyId instead of UserId.
        /// </summary>
        public static void ApplyFromRequestCompanyEmail(
            this CompanyEmail target,
            RequestCompanyEmail source)
        {
            ArgumentNullException.ThrowIfNull(target);
            ArgumentNullException.ThrowIfNull(source);

            target.CompanyId = source.CompanyId;
            target.EmailId = source.EmailId;
            if (source.Email is not null)
            {
                target.Email ??= new Email();
                target.Email.ApplyFromRequestEmail(source.Email);
            }
            target.EmailType = source.EmailType;
        }

        public static CompanyEmail MapToCompanyEmail(this RequestCompanyEmail source)
        {
            ArgumentNullException.ThrowIfNull(source);
            var companyEmail = new CompanyEmail();
            companyEmail.ApplyFromRequestCompanyEmail(source);
            return companyEmail;
        }
    }

    public static class RequestCompanyPhoneToCompanyPhoneMappingExtensions_EBDCF975
    {
        /// <summary>
        /// Sets CompanyId and PhoneId, applies the nested Phone only when it is present, then sets
        /// PhoneType.
        /// </summary>
        public static void ApplyFromRequestCompanyPhone(
            this CompanyPhone target,
            RequestCompanyPhone source)
        {
            ArgumentNullException.ThrowIfNull(target);
            ArgumentNullException.ThrowIfNull(source);

            target.CompanyId = source.CompanyId;
            target.PhoneId = source.PhoneId;
            if (source.Phone is not null)
            {
                target.Phone ??= new Phone();
                target.Phone.ApplyFromRequestPhone(source.Phone);
            }
            target.PhoneType = source.PhoneType;
        }

        public static CompanyPhone MapToCompanyPhone(this RequestCompanyPhone source)
        {
            ArgumentNullException.ThrowIfNull(source);
            var companyPhone = new CompanyPhone();
            companyPhone.ApplyFromRequestCompanyPhone(source);
            return companyPhone;
        }
    }

    public static class RequestUserMenuRoleToUserMenuRoleMappingExtensions_81AD3067
    {
        /// <summary>
        /// Only CompanyId and MenuId are copied. No user key is assigned by this mapping, so the
        /// target keeps whatever it already has.
        /// </summary>
        public static void ApplyFromRequestUserMenuRole(
            this UserMenuRole target,
            RequestUserMenuRole source)
        {
            ArgumentNullException.ThrowIfNull(target);
            ArgumentNullException.ThrowIfNull(source);

            target.CompanyId = source.CompanyId;
            target.MenuId = source.MenuId;
        }

        public static UserMenuRole MapToUserMenuRole(this RequestUserMenuRole source)
        {
            ArgumentNullException.ThrowIfNull(source);
            var userMenuRole = new UserMenuRole();
            userMenuRole.ApplyFromRequestUserMenuRole(source);
            return userMenuRole;
        }
    }

    public static class RequestMenuToMenuMappingExtensions_A6F16163
    {
        /// <summary>
        /// Maps a menu tree recursively. Each child's ParentMenuId comes from that child's own
        /// request and is not filled in from its parent here.
        /// </summary>
        public static void ApplyFromRequestMenu(
            this Menu target,
            RequestMenu source)
        {
            ArgumentNullException.ThrowIfNull(target);
            ArgumentNullException.ThrowIfNull(source);

            target.Name = source.Name;
            target.Path = source.Path;
            target.Icon = source.Icon;
            target.Order = source.Order;
            target.ParentMenuId = source.ParentMenuId;
            target.ContextVersion = source.ContextVersion;
            // The children list is rebuilt from scratch. For example, children [A, null, B], where
            // A has child C, produce target.Children = [A', B'] with A'.Children = [C']. A null
            // Children list leaves the target's children unchanged.
            if (source.Children != null)
            {
                var children = new List<Menu>();
                foreach (var requestChild in source.Children)
                {
                    if (requestChild is null)
                    {
                        continue;
                    }

                    var child = new Menu();
                    child.ApplyFromRequestMenu(requestChild);
                    children.Add(child);
                }
                target.Children = children;
            }
            target.Active = source.Active;
        }

        public static Menu MapToMenu(this RequestMenu source)
        {
            ArgumentNullException.ThrowIfNull(source);
            var menu = new Menu();
            menu.ApplyFromRequestMenu(source);
            return menu;
        }
    }

    public static class RequestProductToProductMappingExtensions_B9DB3DDB
    {
        /// <summary>
        /// Copies the name, description, barcode, identifier and RegisterDate. No Id or Active flag
        /// is copied.
        /// </summary>
        public static void ApplyFromRequestProduct(
            this Product target,
            RequestProduct source)
        {
            ArgumentNullException.ThrowIfNull(target);
            ArgumentNullException.ThrowIfNull(source);

            target.Name = source.Name;
            target.Description = source.Description;
            target.BarCode = source.BarCode;
            target.ProductIdentifier = source.ProductIdentifier;
            target.RegisterDate = source.RegisterDate;
        }

        public static Product MapToProduct(this RequestProduct source)
        {
            ArgumentNullException.ThrowIfNull(source);
            var product = new Product();
            product.ApplyFromRequestProduct(source);
            return product;
        }
    }
}
