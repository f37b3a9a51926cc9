/*
 * Registers the infrastructure layer in the service container through one entry point,
 * AddInfrastructure. That method checks the configuration, binds options, and then calls private
 * helpers for repositories, the PostgreSQL DbContext, FluentMigrator, JWT tokens, password hashing
 * and other services. The DbContext and the migration runner use the same connection string.
 * Nothing is resolved here, but the JWT section is read and checked immediately, so a bad JWT
 * setting stops startup when this method runs.
 */
using Belnero.Backend.Application.Services.Cryptography;
using Belnero.Backend.Domain.Interfaces;
using Belnero.Backend.Domain.Repositories;
using Belnero.Backend.Domain.Repositories.Automations;
using Belnero.Backend.Domain.Repositories.Company;
using Belnero.Backend.Domain.Repositories.DevOps;
using Belnero.Backend.Domain.Repositories.Finance;
using Belnero.Backend.Domain.Repositories.Fiscal;
using Belnero.Backend.Domain.Repositories.Healthcare;
using Belnero.Backend.Domain.Repositories.Commercial;
using Belnero.Backend.Domain.Repositories.CommercialModules;
using Belnero.Backend.Domain.Repositories.HumanResources;
using Belnero.Backend.Domain.Repositories.User;
using Belnero.Backend.Domain.Repositories.JobAssignment;
using Belnero.Backend.Domain.Repositories.Job;
using Belnero.Backend.Domain.Repositories.Product;
using Belnero.Backend.Domain.Repositories.Role;
using Belnero.Backend.Domain.Security.Cryptography;
using Belnero.Backend.Domain.Security.Tokens;
using Belnero.Backend.Domain.Services.Email;
using Belnero.Backend.Domain.Services.DevOps;
using Belnero.Backend.Domain.Services.LoggedUser;
using Belnero.Backend.Infrastructure.DataAcess;
using Belnero.Backend.Infrastructure.DataAcess.Repositories;
using Belnero.Backend.Infrastructure.Extensions;
using Belnero.Backend.Infrastructure.Migrations.Versions;
using Belnero.Backend.Infrastructure.Security.Tokens.Validator;
using Belnero.Backend.Infrastructure.Security.Tokens.Generator;
using Belnero.Backend.Infrastructure.Services;
using Belnero.Backend.Infrastructure.Services.DevOps;
using Belnero.Backend.Infrastructure.Services.Email;
using Belnero.Backend.Infrastructure.Services.LoggedUser;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using Npgsql;
using System.Reflection;
using FluentMigrator.Runner;
using Belnero.Backend.Domain.Repositories.Menu;

namespace Belnero.Backend.Infrastructure;
public static class DependencyInjection
{
    public static void AddInfrastructure(
        this IServiceCollection services,
        IConfiguration configuration)
    {
        // Runs before any registration, so if this extension throws, nothing below is registered.
        configuration.ValidateRuntimeConfiguration();
        // Only binds the section here. Its values are read when IOptions<ForgejoOptions> is
        // resolved, so a missing section yields default option values instead of an error at this
        // point.
        services.Configure<ForgejoOptions>(
            configuration.GetSection("Settings:DevOps:Forgejo"));
        services.AddConfiguredDataProtection(configuration);

        // No service is registered twice across these helpers, so their order does not decide
        // which implementation is resolved. AddDbContext, AddMigration and AddTokens do read
        // configuration right away, though.
        AddRepositories(services);
        AddDbContext(services, configuration);
        AddMigration(services, configuration);
        AddTokens(services, configuration);
        AddCryptography(services);
        AddServices(services);
    }

    private static void AddDbContext(IServiceCollection services, IConfiguration configuration)
    {
        var conectionString = configuration.ConectionString();

        // The context and its options are both scoped. Each request scope therefore gets one
        // PartnerWordDbContext, shared by every scoped service that asks for it and disposed with
        // the scope.
        services.AddDbContext<PartnerWordDbContext>(
            options => options.UseNpgsql(conectionString),
            ServiceLifetime.Scoped,
            ServiceLifetime.Scoped
        );
    }

    private static void AddRepositories(IServiceCollection services)
    {
        // Each interface is a separate registration, so within one scope the read, write and
        // update interfaces resolve to separate UserRepository instances rather than one shared
        // object.
        services.AddScoped<IUserWriteOnlyRepository, UserRepository>();
        services.AddScoped<IUserReadOnlyRepository, UserRepository>();
        services.AddScoped<IUserUpdateOnlyRepository, UserRepository>();

        services.AddScoped<ICompanyReadOnlyRepository, CompanyRepository>();
        services.AddScoped<ICompanyWriteOnlyRepository, CompanyRepository>();
        services.AddScoped<ICompanyUpdateOnlyRepository, CompanyRepository>();
        services.AddScoped<ICommercialModuleRepository, CommercialModuleRepository>();

        services.AddScoped<IProductReadOnlyRepository, ProductRepository>();
        services.AddScoped<IProductWriteOnlyRepository, ProductRepository>();

        services.AddScoped<IRoleReadOnlyRepository, RoleRepository>();

        services.AddScoped<IJobReadOnlyRepository, JobRepository>();
        services.AddScoped<IJobWriteOnlyRepository, JobRepository>();
        services.AddScoped<IJobUpdateOnlyRepository, JobRepository>();

        services.AddScoped<IJobAssignmentReadOnlyRepository, JobAssignmentRepository>();
        services.AddScoped<IJobAssignmentWriteOnlyRepository, JobAssignmentRepository>();
        services.AddScoped<IJobAssignmentUpdateOnlyRepository, JobAssignmentRepository>();

        services.AddScoped<IEmployeeLeaveRepository, EmployeeLeaveRepository>();
        services.AddScoped<IEmployeeDocumentRepository, EmployeeDocumentRepository>();
        services.AddScoped<IEmployeeBenefitRepository, EmployeeBenefitRepository>();
        services.AddScoped<IEmployeePayrollRepository, EmployeePayrollRepository>();
        services.AddScoped<IPayrollSettingsRepository, PayrollSettingsRepository>();
        services.AddScoped<IRecruitmentRepository, RecruitmentRepository>();
        services.AddScoped<IOnboardingRepository, OnboardingRepository>();
        services.AddScoped<ITimeAttendanceRepository, TimeAttendanceRepository>();
        services.AddScoped<IHealthcareRepository, HealthcareRepository>();
        services.AddScoped<IFinanceRepository, FinanceRepository>();
        services.AddScoped<IFiscalRepository, FiscalRepository>();
        services.AddScoped<ICommercialRepository, CommercialRepository>();
        services.AddScoped<IAutomationRepository, AutomationRepository>();
        services.AddScoped<Domain.Repositories.Workshop.IWorkshopRepository,
            WorkshopRepository>();
        services.AddScoped<IDevOpsRepositoryStore, DevOpsRepositoryStore>();
        services.AddScoped<IDevOpsDeploymentAgentStore, DevOpsDeploymentAgentStore>();
        services.AddScoped<IDevOpsRepositoryAccessStore, DevOpsRepositoryAccessStore>();
        services.AddScoped<IDevOpsPipelineDefinitionStore, DevOpsPipelineDefinitionStore>();

        // Menu
        services.AddScoped<IMenuReadOnlyRepository, MenuRepository>();
        services.AddScoped<IMenuWriteOnlyRepository, MenuRepository>();
        services.AddScoped<IMenuUpdateOnlyRepository, MenuRepository>();

        services.AddScoped<IUnityOfWork, UnityOfWork>();
        services.AddScoped<ILoggedUser, LoggedUser>();
    }
    private static void AddCryptography(IServiceCollection services)
    {
        // Scoped, so each scope builds a new SHA512PasswordEncripter, which reads
        // Cryptography:PasswordSalt again. A missing salt therefore fails only when the hasher is
        // first resolved, not during startup.
        services.AddScoped<IPasswordEncripter, SHA512PasswordEncripter>();
    }

    /// <summary>
    /// CboService reads and parses its JSON file in its constructor. As a singleton, the file is
    /// read once per application, at first resolution, and a missing or unreadable file makes that
    /// first resolution throw.
    /// </summary>
    private static void AddServices(IServiceCollection services)
    {
        // CBO Service - Singleton for caching
        services.AddSingleton<ICboService, CboService>();

        // Email Service
        services.AddScoped<IEmailSender, SmtpEmailSender>();
        // AddHttpClient registers ForgejoGitProvider as a typed client. Its HttpClient comes from
        // IHttpClientFactory, and the provider itself is resolved as a transient service.
        services.AddHttpClient<IGitProvider, ForgejoGitProvider>();
        services.AddScoped<IDevOpsVariableProtector, DevOpsVariableProtector>();
    }

    /// <summary>
    /// Only configures the runner; migrations run when something resolves the runner and calls it.
    /// ScanIn collects the migrations in the assembly that contains VersionBase, and applied
    /// versions are tracked in the table described by CustomVersionTable.
    /// </summary>
    private static void AddMigration(IServiceCollection services, IConfiguration configuration)
    {
        var conectionString = configuration.ConectionString();
        services.AddFluentMigratorCore().ConfigureRunner(opt =>
        {
            opt.AddPostgres()
            .WithGlobalConnectionString(conectionString)
            .ScanIn(typeof(VersionBase).Assembly).For.All()
            .WithVersionTable(new CustomVersionTable());
        });
    }

    private static void AddTokens(IServiceCollection services, IConfiguration configuration)
    {
        // Get<JwtOptions>() returns null when the section is missing or empty, and the ?? turns
        // that into an exception at startup.
        var jwtOptions = configuration.GetSection("Settings:Jwt").Get<JwtOptions>()
            ?? throw new InvalidOperationException("A seção Settings:Jwt não foi configurada.");

        // All four checks must pass. For example, Issuer "api", Audience "web", a 40-character
        // SigningKey and 60 minutes pass. The same values with a 20-character key, or with 0
        // minutes, throw.
        if (string.IsNullOrWhiteSpace(jwtOptions.Issuer) ||
            string.IsNullOrWhiteSpace(jwtOptions.Audience) ||
            jwtOptions.SigningKey.Length < 32 ||
            jwtOptions.ExpirationTimeMinutes == 0)
        {
            throw new InvalidOperationException(
                "Settings:Jwt exige Issuer, Audience, SigningKey com no mínimo 32 caracteres e ExpirationTimeMinutes maior que zero.");
        }
        // The checked instance itself is registered as a singleton, so any service that takes
        // JwtOptions receives this one object instead of rebinding the configuration.
        services.AddSingleton(jwtOptions);
        services.AddScoped<IJwtTokenGenerator, JwtTokenGenerator>();
        services.AddScoped<IJwtTokenValidator, JwtTokenValidator>();
    }
}
