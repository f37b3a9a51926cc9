/*
 * Validates a pipeline variable save request. Name must start with a letter or underscore, then
 * use letters, digits, underscore, dot or hyphen, so "_build.id" passes and "1st" fails. Value may
 * be empty, and Scope is required.
 */
namespace Belnero.Shared.Validation.DevOps
{
    using FluentValidation;
    using Belnero.Shared.Request.DevOps;

    public sealed class SaveDevOpsPipelineVariableValidator : AbstractValidator<RequestSaveDevOpsPipelineVariable>
    {
        public SaveDevOpsPipelineVariableValidator()
        {
            this.RuleFor(x => x.Name).NotEmpty().MaximumLength(120).Matches("^[A-Za-z_][A-Za-z0-9_.-]*$").WithMessage("O nome da variavel deve iniciar com letra ou sublinhado.");
            this.RuleFor(x => x.Value).MaximumLength(8000);
            this.RuleFor(x => x.Scope).NotEmpty().MaximumLength(120);
        }
    }
}
