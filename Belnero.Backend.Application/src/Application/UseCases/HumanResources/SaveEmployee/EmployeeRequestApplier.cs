/*
 * Holds the validation and field copying shared by employee registration and update. Validate
 * gathers every field error and throws them together. Apply writes onto the user loaded or built
 * by the caller, and creates the company profile or a new job assignment when needed.
 */
using Belnero.Backend.Domain.Entities;
using Belnero.Backend.Domain.Repositories.Job;
using Belnero.Shared.Exceptions;
using Belnero.Shared.Exceptions.Helpers;
using Belnero.Shared.Request.User;

namespace Belnero.Backend.Application.UseCases.HumanResources.SaveEmployee;

/// <summary>
/// Shared by registration and update: the user's name, e-mail and job, the profile in the current
/// company and the open job assignment. A new job closes the open assignment and opens another.
/// </summary>
internal static class EmployeeRequestApplier
{
    /// <summary>
    /// The caller decides emailTaken, so registration and update can use different uniqueness
    /// queries while sharing these checks.
    /// </summary>
    public static async Task Validate(RequestEmployee request, long companyId, bool emailTaken, IJobReadOnlyRepository jobRepository)
    {
        var errors = new List<(string Property, string Error)>();
        if (string.IsNullOrWhiteSpace(request.Name)) errors.Add((nameof(request.Name), ResourceMessageException.NAME_EMPTY));
        if (string.IsNullOrWhiteSpace(request.Email)) errors.Add((nameof(request.Email), ResourceMessageException.USER_EMAIL_EMPTY));
        else if (emailTaken) errors.Add((nameof(request.Email), ResourceMessageException.USER_ALREADY_EXISTS));
        var job = request.JobId.HasValue ? await jobRepository.GetById(request.JobId.Value) : null;
        // A job with no CompanyId counts as shared and is accepted for any company. A job owned by
        // another company is reported as not found.
        if (request.JobId.HasValue && (job is null || (job.CompanyId is not null && job.CompanyId != companyId)))
            errors.Add((nameof(request.JobId), "Cargo nao encontrado."));
        if (errors.Count > 0) throw HttpError.UnprocessableEntity(errors, "Falha na validacao");
    }

    public static void Apply(Domain.Entities.User user, RequestEmployee request, long companyId)
    {
        user.Name = request.Name.Trim();
        user.Email = request.Email.Trim();
        user.JobId = request.JobId;

        // There is at most one profile per company here: it is reused when present and added when
        // missing.
        var profile = user.EmployeeProfiles.FirstOrDefault(item => item.CompanyId == companyId);
        if (profile is null) user.EmployeeProfiles.Add(profile = new EmployeeProfile { CompanyId = companyId });
        profile.EmployeeNumber = request.EmployeeNumber;
        profile.EmploymentType = request.EmploymentType;
        profile.WorkLocation = request.WorkLocation;
        profile.OnboardingNotes = request.OnboardingNotes;

        // Without a JobId, assignments are left untouched and the method ends after the profile.
        if (request.JobId is not long jobId) return;
        // Only an active assignment with no end date counts as the open one.
        var assignment = user.JobAssignments.FirstOrDefault(item => item.Active && item.EndDate == null);
        // Example: when the open assignment is for job 5 and the request sends job 7, job 5 gets
        // EndDate now and a new assignment for job 7 is added. When the request sends job 5 again,
        // the same assignment is kept and only updated.
        if (assignment is null || assignment.JobId != jobId)
        {
            if (assignment is not null) assignment.EndDate = DateTime.UtcNow;
            user.JobAssignments.Add(assignment = new JobAssignment { JobId = jobId });
        }
        assignment.AgreedSalary = request.AgreedSalary;
        // StartDate is only overwritten when supplied, so an update without it keeps the stored
        // start.
        if (request.StartDate.HasValue) assignment.StartDate = request.StartDate.Value;
    }
}
