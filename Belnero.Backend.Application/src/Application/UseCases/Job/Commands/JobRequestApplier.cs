/*
 * Copies a job request onto a job entity, and checks a request for missing name or code and an
 * inverted salary range. Validate only returns the errors it finds. Apply expects a request that
 * passed Validate, because it trims Name and Code without a null check.
 */
using System.Collections.Generic;
using Belnero.Backend.GeneratedMappings;
using Belnero.Shared.Request.Job;

namespace Belnero.Backend.Application.UseCases.Job.Commands;

internal static class JobRequestApplier
{
    public static void Apply(Domain.Entities.Job job, RequestJob request, long companyId)
    {
        // Id is saved before the generated mapping and restored after it, so the entity keeps its
        // identity whatever the request carries.
        var id = job.Id;
        job.ApplyFromRequestJob(request);
        job.Id = id;
        job.Name = request.Name.Trim();
        job.Code = request.Code.Trim();
        // Whitespace-only or null text becomes null, and other text is trimmed: "  Sales " becomes
        // "Sales".
        job.Description = Normalize(request.Description);
        job.Department = Normalize(request.Department);
        job.Level = Normalize(request.Level);
        job.JobType = Normalize(request.JobType);
        job.SalaryGrade = Normalize(request.SalaryGrade);
        job.RequiredEducation = Normalize(request.RequiredEducation);
        job.SkillsRequired = Normalize(request.SkillsRequired);
        job.Responsibilities = Normalize(request.Responsibilities);
        job.Notes = Normalize(request.Notes);
        job.CompanyId = companyId;
        // Company comes from the caller rather than the request, and Active is always set, so
        // applying to an inactive job reactivates it.
        job.Active = true;
    }

    public static List<(string PropertyName, string ErrorMessage)> Validate(RequestJob request)
    {
        var errors = new List<(string PropertyName, string ErrorMessage)>();

        if (string.IsNullOrWhiteSpace(request.Name)) errors.Add(new(nameof(request.Name), "Nome do cargo e obrigatorio."));
        if (string.IsNullOrWhiteSpace(request.Code)) errors.Add(new(nameof(request.Code), "Codigo do cargo e obrigatorio."));
        // Salaries are compared only when both are present: Min 5000 with Max 3000 adds an error
        // under MaxSalary, and equal values pass.
        if (request.MinSalary is not null && request.MaxSalary is not null && request.MinSalary > request.MaxSalary)
        {
            errors.Add(new(nameof(request.MaxSalary), "Salario maximo deve ser maior ou igual ao minimo."));
        }

        return errors;
    }

    private static string? Normalize(string? value) => string.IsNullOrWhiteSpace(value) ? null : value.Trim();
}
