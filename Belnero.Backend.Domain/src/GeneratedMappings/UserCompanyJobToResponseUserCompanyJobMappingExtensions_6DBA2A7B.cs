/*
 * Maps a UserCompanyJob link entity into a ResponseUserCompanyJob. It assigns the three ids and,
 * when loaded, fills the User, Company and Job objects through their own Apply methods. Nested
 * objects are filled in place: an existing response object is reused and overwritten, otherwise a
 * new one is created. Because the user is mapped with ApplyToUser, its roles, menus, emails,
 * companies and phones come along too, so the work grows with the size of the loaded user graph.
 */
using System;
using System.Linq;

namespace Belnero.Backend.GeneratedMappings
{
    /// <summary>
    /// Generated mapping extensions for Belnero.Backend.Domain.Entities.UserCompanyJob -> Belnero.Shared.Response.UserCompanyJob.ResponseUserCompanyJob.
    /// </summary>
    public static class UserCompanyJobToResponseUserCompanyJobMappingExtensions_6DBA2A7B
    {
        /// <summary>
        /// Applies values from the source instance to the target instance.
        /// </summary>
        public static void ApplyToUserCompanyJob(this global::Belnero.Shared.Response.UserCompanyJob.ResponseUserCompanyJob target, global::Belnero.Backend.Domain.Entities.UserCompanyJob source)
        {
            if (target == null)
            {
                throw new global::System.ArgumentNullException(nameof(target));
            }

            if (source == null)
            {
                throw new global::System.ArgumentNullException(nameof(source));
            }

            // The id is set even when the User navigation is null, so the response can carry
            // UserId without a User object.
            target.UserId = source.UserId;
            // A null source User leaves target.User as it was. On a reused response, a User from
            // an earlier call stays in place next to the new UserId.
            if (source.User != null)
            {
                // Creating the response user only when missing lets ApplyToUser fill an object the
                // caller already holds.
                if (target.User == null)
                {
                    target.User = new global::Belnero.Shared.Response.User.ResponseUser();
                }
                global::Belnero.Backend.GeneratedMappings.UserToResponseUserMappingExtensions_8F87E78D.ApplyToUser(target.User, source.User);
            }
            target.CompanyId = source.CompanyId;
            if (source.Company != null)
            {
                if (target.Company == null)
                {
                    target.Company = new global::Belnero.Shared.Response.Company.ResponseCompany();
                }
                global::Belnero.Backend.GeneratedMappings.CompanyToResponseCompanyMappingExtensions_72C46BA1.ApplyToCompany(target.Company, source.Company);
            }
            target.JobId = source.JobId;
            if (source.Job != null)
            {
                if (target.Job == null)
                {
                    target.Job = new global::Belnero.Shared.Response.Job.ResponseJob();
                }
                global::Belnero.Backend.GeneratedMappings.JobToResponseJobMappingExtensions_094D7A4D.ApplyToJob(target.Job, source.Job);
            }
        }

        /// <summary>
        /// Creates a new Belnero.Shared.Response.UserCompanyJob.ResponseUserCompanyJob from the source instance.
        /// </summary>
        public static global::Belnero.Shared.Response.UserCompanyJob.ResponseUserCompanyJob MapToResponseUserCompanyJob(this global::Belnero.Backend.Domain.Entities.UserCompanyJob source)
        {
            if (source == null)
            {
                throw new global::System.ArgumentNullException(nameof(source));
            }

            var target = new global::Belnero.Shared.Response.UserCompanyJob.ResponseUserCompanyJob();
            ApplyToUserCompanyJob(target, source);
            return target;
        }
    }
}
