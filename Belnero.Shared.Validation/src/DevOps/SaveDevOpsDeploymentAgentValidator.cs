/*
 * Checks a request to save a deployment agent using FluentValidation rules: fixed-list membership,
 * lengths, numeric ranges and character sets. Two rules depend on other fields: the FTPS protocol
 * and the RegisterInForgejo flag. The host and path helpers accept blank input, so whether a field
 * is required comes from its separate NotEmpty rule.
 */
namespace Belnero.Shared.Validation.DevOps
{
    using FluentValidation;
    using Belnero.Shared.Request.DevOps;

    public sealed class SaveDevOpsDeploymentAgentValidator : AbstractValidator<RequestSaveDevOpsDeploymentAgent>
    {
        private static readonly string[] Environments = { "Development", "Homologation", "Production" };
        private static readonly string[] SourceTypes = { "Repository", "Artifact", "RemoteHost" };
        private static readonly string[] Protocols = { "SSH", "SFTP", "FTPS", "Docker" };
        private static readonly string[] AuthenticationTypes = { "Password", "SshPrivateKey" };

        public SaveDevOpsDeploymentAgentValidator()
        {
            this.RuleFor(x => x.Name).NotEmpty().MinimumLength(3).MaximumLength(120);
            this.RuleFor(x => x.Description).MaximumLength(500);
            this.RuleFor(x => x.Environment).Must(value => Environments.Contains(value));
            this.RuleFor(x => x.Capacity).InclusiveBetween(1, 16);
            // Cascade stop halts at the first failure, so HaveSafeLabels never receives null or
            // empty text; WithMessage covers only that Must.
            this.RuleFor(x => x.Labels)
                .Cascade(CascadeMode.Stop)
                .NotEmpty()
                .MaximumLength(500)
                .Must(HaveSafeLabels)
                .WithMessage("Use labels separadas por virgula contendo apenas letras, numeros, ponto, hifen e sublinhado.");
            this.RuleFor(x => x.SourceType).Must(value => SourceTypes.Contains(value));
            this.RuleFor(x => x.SourceHost).MaximumLength(255).Must(BeSafeHost);
            this.RuleFor(x => x.SourcePort).InclusiveBetween(1, 65535);
            this.RuleFor(x => x.SourcePath).MaximumLength(500).Must(BeSafePath);
            this.RuleFor(x => x.DeploymentProtocol).Must(value => Protocols.Contains(value));
            this.RuleFor(x => x.DeploymentHost).NotEmpty().MaximumLength(255).Must(BeSafeHost).WithMessage("Host de deploy invalido.");
            this.RuleFor(x => x.DeploymentPort).InclusiveBetween(1, 65535);
            this.RuleFor(x => x.DeploymentPath).NotEmpty().MaximumLength(500).Must(BeSafePath).WithMessage("Caminho de deploy invalido.");
            this.RuleFor(x => x.DeploymentUsername).NotEmpty().MaximumLength(100).Matches("^[A-Za-z0-9._-]+$");
            this.RuleFor(x => x.AuthenticationType).Must(value => AuthenticationTypes.Contains(value)).WithMessage("Tipo de autenticacao invalido.");
            // Applies only for FTPS, so an FTPS agent using SshPrivateKey passes the list check
            // above but fails here.
            this.RuleFor(x => x.AuthenticationType)
                .Equal("Password")
                .When(x => x.DeploymentProtocol == "FTPS")
                .WithMessage("FTPS requer autenticacao por senha.");
            // Needs an uppercase first letter plus at least one more A-Z, digit or underscore
            // character: VPS_SSH_KEY passes, while "A" and "vps_key" fail.
            this.RuleFor(x => x.CredentialReference)
                .NotEmpty()
                .MaximumLength(120)
                .Matches("^[A-Z][A-Z0-9_]+$")
                .WithMessage("Informe o nome do secret, por exemplo VPS_SSH_KEY.");
            this.RuleFor(x => x.HealthCheckUrl)
                .Must(value => string.IsNullOrWhiteSpace(value) || (Uri.TryCreate(value, UriKind.Absolute, out var u) && (u.Scheme == "https" || u.Scheme == "http")))
                .WithMessage("URL de health check invalida.");
            this.RuleFor(x => x.ExternalRunnerId)
                .Null()
                .When(x => x.RegisterInForgejo)
                .WithMessage("Um novo registro Forgejo nao pode reutilizar um runner existente.");
        }

        /// <summary>
        /// Trims the pieces and drops the empty ones. For "web, linux-x64,,gpu" that leaves web,
        /// linux-x64 and gpu, all valid. Input of only commas leaves no pieces and passes.
        /// </summary>
        private static bool HaveSafeLabels(string value)
        {
            return value.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
                .All(label => label.Length <= 80 && label.All(character => char.IsAsciiLetterOrDigit(character) || character is '-' or '.' or '_'));
        }

        /// <summary>
        /// DeploymentHost has no cascade stop, so a null value reaches this method; the blank guard
        /// keeps it from being scanned.
        /// </summary>
        private static bool BeSafeHost(string value)
        {
            return string.IsNullOrWhiteSpace(value) || value.All(character => char.IsAsciiLetterOrDigit(character) || character is '-' or '.' or ':' or '_');
        }

        /// <summary>
        /// Rejects line breaks, quotes, $, ;, backtick and pipe, which shells treat specially;
        /// spaces and slashes pass.
        /// </summary>
        private static bool BeSafePath(string value)
        {
            return string.IsNullOrWhiteSpace(value) || !value.Any(character => character is '\n' or '\r' or '"' or '$' or '\'' or ';' or '`' or '|');
        }
    }
}
