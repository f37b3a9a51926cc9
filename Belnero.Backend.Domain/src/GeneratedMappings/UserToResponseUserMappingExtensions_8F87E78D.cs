/*
 * Converts a User entity, with whatever related data is loaded, into a ResponseUser. Scalar fields
 * and foreign-key ids are assigned first. Then Address, Document and CurrentCompany are filled in
 * place through their own Apply methods, and the Roles, Menus, Emails, Companies and Phones
 * collections are rebuilt as new lists. Menus are mapped with ApplyToMenu, which also walks each
 * menu's Children, so the output can be a deep tree. The user-company-job mapping reuses
 * ApplyToUser for its nested User.
 */
using System;
using System.Linq;
using System.Collections.Generic;

namespace Belnero.Backend.GeneratedMappings
{
    /// <summary>
    /// Generated mapping extensions for Belnero.Backend.Domain.Entities.User -> Belnero.Shared.Response.User.ResponseUser.
    /// </summary>
    public static class UserToResponseUserMappingExtensions_8F87E78D
    {
        /// <summary>
        /// Applies values from the source instance to the target instance.
        /// </summary>
        public static void ApplyToUser(this global::Belnero.Shared.Response.User.ResponseUser target, global::Belnero.Backend.Domain.Entities.User source)
        {
            // Both arguments are checked before any write, so a failed call leaves the target as
            // it was.
            if (target == null)
            {
                throw new global::System.ArgumentNullException(nameof(target));
            }

            if (source == null)
            {
                throw new global::System.ArgumentNullException(nameof(source));
            }

            target.Id = source.Id;
            target.Active = source.Active;
            target.ContextVersion = source.ContextVersion;
            target.RegisterDate = source.RegisterDate;
            target.Name = source.Name;
            target.Email = source.Email;
            target.UserIdentifier = source.UserIdentifier;
            // IdAddress is assigned independently of Address. When the navigation is not loaded,
            // the response still gets the id but no address object; the same holds for IdDocument
            // and CurrentCompanyId.
            target.IdAddress = source.IdAddress;
            // Nested single objects follow one rule: a null source leaves the target property
            // untouched, and a non-null source fills the existing target object or a newly created
            // one.
            if (source.Address != null)
            {
                if (target.Address == null)
                {
                    target.Address = new global::Belnero.Shared.Response.Address.ResponseAddress();
                }
                global::Belnero.Backend.GeneratedMappings.AddressToResponseAddressMappingExtensions_8B585848.ApplyToAddress(target.Address, source.Address);
            }
            target.IdDocument = source.IdDocument;
            if (source.Document != null)
            {
                if (target.Document == null)
                {
                    target.Document = new global::Belnero.Shared.Response.Document.ResponseDocument();
                }
                global::Belnero.Backend.GeneratedMappings.DocumentToResponseDocumentMappingExtensions_FA9D1A0F.ApplyToDocument(target.Document, source.Document);
            }
            target.CurrentCompanyId = source.CurrentCompanyId;
            if (source.CurrentCompany != null)
            {
                if (target.CurrentCompany == null)
                {
                    target.CurrentCompany = new global::Belnero.Shared.Response.Company.ResponseCompany();
                }
                global::Belnero.Backend.GeneratedMappings.CompanyToResponseCompanyMappingExtensions_72C46BA1.ApplyToCompany(target.CurrentCompany, source.CurrentCompany);
            }
            // JobId and ReportsToUserId are passed through as plain ids; no nested job or manager
            // object is built from them here.
            target.JobId = source.JobId;
            target.ReportsToUserId = source.ReportsToUserId;
            // Each collection follows one rule. A null source collection keeps the target list
            // unchanged. Otherwise the target list is replaced by a new List holding one fresh
            // response per non-null source item, in source order. For example, Roles [r1, null,
            // r2] become a two-item list.
            if (source.Roles != null)
            {
                var items = new global::System.Collections.Generic.List<global::Belnero.Shared.Response.Role.ResponseRole>();
                foreach (var item in source.Roles)
                {
                    if (item != null)
                    {
                        var mapped = new global::Belnero.Shared.Response.Role.ResponseRole();
                        global::Belnero.Backend.GeneratedMappings.RoleToResponseRoleMappingExtensions_3CFD1992.ApplyToRole(mapped, item);
                        items.Add(mapped);
                    }
                }

                target.Roles = items;
            }
            // Every menu in Menus is mapped with its full Children subtree, so the source menus
            // must not contain cycles.
            if (source.Menus != null)
            {
                var items = new global::System.Collections.Generic.List<global::Belnero.Shared.Response.Menu.ResponseMenu>();
                foreach (var item in source.Menus)
                {
                    if (item != null)
                    {
                        var mapped = new global::Belnero.Shared.Response.Menu.ResponseMenu();
                        global::Belnero.Backend.GeneratedMappings.MenuToResponseMenuMappingExtensions_E2D16EAD.ApplyToMenu(mapped, item);
                        items.Add(mapped);
                    }
                }

                target.Menus = items;
            }
            // Because the new list replaces target.Emails outright, items from an earlier call on
            // the same response are discarded rather than merged.
            if (source.Emails != null)
            {
                var items = new global::System.Collections.Generic.List<global::Belnero.Shared.Response.User.ResponseEmail>();
                foreach (var item in source.Emails)
                {
                    if (item != null)
                    {
                        var mapped = new global::Belnero.Shared.Response.User.ResponseEmail();
                        global::Belnero.Backend.GeneratedMappings.EmailToResponseEmailMappingExtensions_3895F961.ApplyToEmail(mapped, item);
                        items.Add(mapped);
                    }
                }

                target.Emails = items;
            }
            if (source.Companies != null)
            {
                var items = new global::System.Collections.Generic.List<global::Belnero.Shared.Response.Company.ResponseCompany>();
                foreach (var item in source.Companies)
                {
                    if (item != null)
                    {
                        var mapped = new global::Belnero.Shared.Response.Company.ResponseCompany();
                        global::Belnero.Backend.GeneratedMappings.CompanyToResponseCompanyMappingExtensions_72C46BA1.ApplyToCompany(mapped, item);
                        items.Add(mapped);
                    }
                }

                target.Companies = items;
            }
            // Phone items go through ApplyToPhone, so each ResponsePhone gets Id, Number and
            // Extension.
            if (source.Phones != null)
            {
                var items = new global::System.Collections.Generic.List<global::Belnero.Shared.Response.User.ResponsePhone>();
                foreach (var item in source.Phones)
                {
                    if (item != null)
                    {
                        var mapped = new global::Belnero.Shared.Response.User.ResponsePhone();
                        global::Belnero.Backend.GeneratedMappings.PhoneToResponsePhoneMappingExtensions_941A902D.ApplyToPhone(mapped, item);
                        items.Add(mapped);
                    }
                }

                target.Phones = items;
            }
        }

        /// <summary>
        /// Creates a new Belnero.Shared.Response.User.ResponseUser from the source instance.
        /// </summary>
        public static global::Belnero.Shared.Response.User.ResponseUser MapToResponseUser(this global::Belnero.Backend.Domain.Entities.User source)
        {
            // MapToResponseUser does its own null check, so a null source fails before the
            // response is allocated.
            if (source == null)
            {
                throw new global::System.ArgumentNullException(nameof(source));
            }

            var target = new global::Belnero.Shared.Response.User.ResponseUser();
            ApplyToUser(target, source);
            return target;
        }
    }
}
