/*
 * Wires the application layer into the dependency injection container through one extension
 * method, AddApplication. It first binds three option classes to sections of the supplied
 * configuration. It then maps each use case, mapper and shared service interface to one concrete
 * class. Last, it scans assemblies for FluentValidation validators. Nearly every registration is
 * scoped, so each DI scope gets its own instance. The one exception is the automation runner,
 * which is a singleton shared by the whole container.
 */
using System.Diagnostics.CodeAnalysis;
using FluentValidation;
using Belnero.Backend.Application.UseCases.Admin.Commands.Delete;
using Belnero.Backend.Application.Helpers.Mapper;
using Belnero.Backend.Application.UseCases.Admin.Commands.List;
using Belnero.Backend.Application.UseCases.Admin.Commands.Register;
using Belnero.Backend.Application.UseCases.Admin.Commands.Update;
using Belnero.Backend.Application.UseCases.Company.Commands.Delete;
using Belnero.Backend.Application.UseCases.Company.Commands.Provision;
using Belnero.Backend.Application.UseCases.Company.Commands.Register;
using Belnero.Backend.Application.UseCases.Company.Commands.Update;
using Belnero.Backend.Application.UseCases.Company.Queries.GetById;
using Belnero.Backend.Application.UseCases.Company.Queries.List;
using Belnero.Backend.Application.UseCases.CommercialModules;
using Belnero.Backend.Application.UseCases.Fiscal;
using Belnero.Backend.Application.UseCases.Finance;
using Belnero.Backend.Application.UseCases.Healthcare;
using Belnero.Backend.Application.UseCases.Automations;
using Belnero.Backend.Application.UseCases.HumanResources.GetEmployee;
using Belnero.Backend.Application.UseCases.HumanResources.Benefits;
using Belnero.Backend.Application.UseCases.HumanResources.Documents;
using Belnero.Backend.Application.UseCases.HumanResources.ListEmployees;
using Belnero.Backend.Application.UseCases.HumanResources.LeaveRequests;
using Belnero.Backend.Application.UseCases.HumanResources.Onboarding;
using Belnero.Backend.Application.UseCases.HumanResources.Payroll;
using Belnero.Backend.Application.UseCases.HumanResources.PayrollSettings;
using Belnero.Backend.Application.UseCases.HumanResources.Recruitment;
using Belnero.Backend.Application.UseCases.HumanResources.SaveEmployee;
using Belnero.Backend.Application.UseCases.HumanResources.TimeAttendance;
using Belnero.Backend.Application.UseCases.Job.Commands.Register;
using Belnero.Backend.Application.UseCases.Job.Commands.Update;
using Belnero.Backend.Application.UseCases.Job.Queries.GetById;
using Belnero.Backend.Application.UseCases.Job.Queries.List;
using Belnero.Backend.Application.UseCases.Menu.Commands.Delete;
using Belnero.Backend.Application.UseCases.Menu.Commands.Register;
using Belnero.Backend.Application.UseCases.Menu.Commands.Update;
using Belnero.Backend.Application.UseCases.Menu.Commands.UploadIcon;
using Belnero.Backend.Application.UseCases.Menu.Queries.GetById;
using Belnero.Backend.Application.UseCases.Menu.Queries.List;
using Belnero.Backend.Application.UseCases.Role.Queries.ListRoles;
using Belnero.Backend.Application.UseCases.User.Commands.ChangePassword;
using Belnero.Backend.Application.UseCases.User.Commands.CurrentCompany;
using Belnero.Backend.Application.UseCases.User.Commands.Google;
using Belnero.Backend.Application.UseCases.User.Commands.Invitation;
using Belnero.Backend.Application.UseCases.User.Commands.Login;
using Belnero.Backend.Application.UseCases.User.Commands.Profile;
using Belnero.Backend.Application.UseCases.User.Commands.Register;
using Belnero.Backend.Application.UseCases.User.Commands.Settings;
using Belnero.Backend.Application.UseCases.User.Commands.Update;
using Belnero.Backend.Application.UseCases.PdfExports;
using Belnero.Backend.Application.UseCases.Commercial;
using Belnero.Backend.Application.UseCases.DevOps;
using Belnero.Backend.Application.UseCases.Workshop;
using Belnero.Backend.Application.UseCases.Product.Commands.Register;
using Belnero.Backend.Application.UseCases.Product.Queries.ListProducts;
using Belnero.Backend.Application.Services.Address;
using Belnero.Backend.Application.Services.User;
using Belnero.Shared.Validation.User;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace Belnero.Backend.Application;

/// <summary>
/// The class only registers services and holds no logic of its own, so the attribute keeps it out
/// of code coverage figures rather than counting it as untested code.
/// </summary>
[ExcludeFromCodeCoverage]
public static class DependencyInjection
{
    /// <summary>
    /// Must be called on the service collection before the provider is built, because registrations
    /// added afterwards are not seen by an already built provider. The configuration argument is
    /// used only to bind option sections. Those sections are read when an IOptions of that type is
    /// first resolved, not during this call. A section that is absent does not throw; its options
    /// object keeps its default property values.
    /// </summary>
    public static void AddApplication(this IServiceCollection services, IConfiguration configuration)
    {
        // The colon separates levels of the configuration hierarchy. This binds a
        // FiscalIntegration object nested under Settings in JSON, or keys such as
        // Settings__FiscalIntegration__Name from environment variables. The type name is written
        // in full, so only this class is bound whatever the using directives import.
        services.Configure<UseCases.Fiscal.FiscalIntegrationOptions>(configuration.GetSection("Settings:FiscalIntegration"));
        // Same pattern as the line above, binding the GoogleAuth subsection of Settings. A class
        // that injects IOptions<GoogleAuthOptions> sees empty or default values if this section is
        // left out of configuration.
        services.Configure<GoogleAuthOptions>(configuration.GetSection("Settings:GoogleAuth"));
        services.Configure<UseCases.Automations.AutomationOptions>(configuration.GetSection("Settings:Automations"));

        // The two helpers can run in either order, because the container resolves lazily. Order
        // does matter in one case: if any later call registers one of these interfaces again,
        // resolving a single instance returns the last registration.
        AddUsecase(services);
        AddValidators(services);
    }

    /// <summary>
    /// Each line maps one interface to one implementation. Consumers must depend on the interface,
    /// because the concrete classes are not registered under their own type and cannot be resolved
    /// directly. A scoped lifetime means one instance per scope, for example per web request when
    /// the container is used that way. Two resolutions inside the same scope share that instance.
    /// </summary>
    private static void AddUsecase(IServiceCollection services)
    {
        // These response mappers are scoped like the use cases, so any use case that takes one
        // through its constructor gets the instance belonging to its own scope.
        services.AddScoped<IUserRegisterResponseMapper, UserRegisterResponseMapper>();
        services.AddScoped<IUserUpdateResponseMapper, UserUpdateResponseMapper>();
        // As a singleton, this instance lives as long as the container and is shared by every
        // scope and thread, so any state it keeps is shared too. Its constructor must not take
        // scoped services such as the use cases below. Scope validation would reject that at
        // resolve time, and without validation one scoped instance would be held for the life of
        // the application.
        services.AddSingleton<IAutomationRunner, AutomationRunner>();

        // User account flows: registration, password and Google login, profile and settings
        // updates, switching company, password change and invitations.
        services.AddScoped<IRegisterUserUseCase, RegisterUserUseCase>();
        services.AddScoped<ILoginUseCase, LoginUseCase>();
        services.AddScoped<IGoogleAuthUseCase, GoogleAuthUseCase>();
        services.AddScoped<IUserProfileUseCase, UserProfileUseCase>();
        services.AddScoped<IUpdateUserUseCase, UpdateUserUseCase>();
        services.AddScoped<IUpdateUserSettingsUseCase, UpdateUserSettingsUseCase>();
        services.AddScoped<ISwitchCurrentCompanyUseCase, SwitchCurrentCompanyUseCase>();
        services.AddScoped<IChangePasswordUseCase, ChangePasswordUseCase>();
        services.AddScoped<IGetUserInvitationUseCase, GetUserInvitationUseCase>();
        services.AddScoped<IConfirmUserInvitationUseCase, ConfirmUserInvitationUseCase>();

        // Product use cases, then workshop use cases that cover the board, cost and price
        // settings, customers, vehicles, mechanics, services, quotes and their status, and service
        // import.
        services.AddScoped<IListProductsUseCase, ListProductsUseCase>();
        services.AddScoped<IRegisterProductUseCase, RegisterProductUseCase>();
        services.AddScoped<IListWorkshopBoardUseCase, ListWorkshopBoardUseCase>();
        services.AddScoped<ISaveWorkshopCostSettingsUseCase, SaveWorkshopCostSettingsUseCase>();
        services.AddScoped<ISaveWorkshopPriceTableUseCase, SaveWorkshopPriceTableUseCase>();
        services.AddScoped<ISaveWorkshopCustomerUseCase, SaveWorkshopCustomerUseCase>();
        services.AddScoped<ISaveWorkshopVehicleUseCase, SaveWorkshopVehicleUseCase>();
        services.AddScoped<ISaveWorkshopMechanicUseCase, SaveWorkshopMechanicUseCase>();
        services.AddScoped<ISaveWorkshopServiceUseCase, SaveWorkshopServiceUseCase>();
        services.AddScoped<ISaveWorkshopQuoteUseCase, SaveWorkshopQuoteUseCase>();
        services.AddScoped<IUpdateWorkshopQuoteStatusUseCase, UpdateWorkshopQuoteStatusUseCase>();
        // Both public quote use cases are scoped like the rest, so they are created fresh for each
        // scope in the same way as the authenticated workshop operations.
        services.AddScoped<IGetPublicWorkshopQuoteUseCase, GetPublicWorkshopQuoteUseCase>();
        services.AddScoped<IDecidePublicWorkshopQuoteUseCase, DecidePublicWorkshopQuoteUseCase>();
        services.AddScoped<IImportWorkshopServicesUseCase, ImportWorkshopServicesUseCase>();

        // DevOps use cases, grouped by what they act on: repositories and access, then files,
        // commits, branches, pull requests, tags, pipelines with their runs, agents and artifacts,
        // then pipeline and release definitions and releases.
        services.AddScoped<IListDevOpsRepositoriesUseCase, ListDevOpsRepositoriesUseCase>();
        services.AddScoped<ISyncDevOpsRepositoriesUseCase, SyncDevOpsRepositoriesUseCase>();
        services.AddScoped<ICreateDevOpsRepositoryUseCase, CreateDevOpsRepositoryUseCase>();
        services.AddScoped<IListDevOpsAccessUseCase, ListDevOpsAccessUseCase>();
        services.AddScoped<ISaveDevOpsAccessUseCase, SaveDevOpsAccessUseCase>();
        services.AddScoped<IDeleteDevOpsAccessUseCase, DeleteDevOpsAccessUseCase>();
        services.AddScoped<IListRepositoryFilesUseCase, ListRepositoryFilesUseCase>();
        services.AddScoped<IGetRepositoryFileUseCase, GetRepositoryFileUseCase>();
        services.AddScoped<ISaveRepositoryFileUseCase, SaveRepositoryFileUseCase>();
        services.AddScoped<IDeleteRepositoryFileUseCase, DeleteRepositoryFileUseCase>();
        services.AddScoped<IListRepositoryCommitsUseCase, ListRepositoryCommitsUseCase>();
        services.AddScoped<IListRepositoryBranchesUseCase, ListRepositoryBranchesUseCase>();
        services.AddScoped<ICreateRepositoryBranchUseCase, CreateRepositoryBranchUseCase>();
        services.AddScoped<IDeleteRepositoryBranchUseCase, DeleteRepositoryBranchUseCase>();
        services.AddScoped<IListRepositoryPullRequestsUseCase, ListRepositoryPullRequestsUseCase>();
        services.AddScoped<ICreateRepositoryPullRequestUseCase, CreateRepositoryPullRequestUseCase>();
        services.AddScoped<IMergeRepositoryPullRequestUseCase, MergeRepositoryPullRequestUseCase>();
        services.AddScoped<IListRepositoryTagsUseCase, ListRepositoryTagsUseCase>();
        services.AddScoped<ICreateRepositoryTagUseCase, CreateRepositoryTagUseCase>();
        services.AddScoped<IDeleteRepositoryTagUseCase, DeleteRepositoryTagUseCase>();
        services.AddScoped<IListRepositoryPipelinesUseCase, ListRepositoryPipelinesUseCase>();
        services.AddScoped<IListRepositoryPipelineRunsUseCase, ListRepositoryPipelineRunsUseCase>();
        services.AddScoped<IGetRepositoryPipelineRunLogUseCase, GetRepositoryPipelineRunLogUseCase>();
        services.AddScoped<IListRepositoryPipelineAgentsUseCase, ListRepositoryPipelineAgentsUseCase>();
        services.AddScoped<IListRepositoryDeploymentAgentsUseCase, ListRepositoryDeploymentAgentsUseCase>();
        services.AddScoped<ISaveRepositoryDeploymentAgentUseCase, SaveRepositoryDeploymentAgentUseCase>();
        services.AddScoped<IListRepositoryPipelineArtifactsUseCase, ListRepositoryPipelineArtifactsUseCase>();
        // Run and dispatch are separate registrations with separate interfaces, so a change to one
        // does not affect callers of the other.
        services.AddScoped<IRunRepositoryPipelineUseCase, RunRepositoryPipelineUseCase>();
        services.AddScoped<IDispatchRepositoryPipelineUseCase, DispatchRepositoryPipelineUseCase>();
        services.AddScoped<ICancelRepositoryPipelineRunUseCase, CancelRepositoryPipelineRunUseCase>();
        services.AddScoped<IDownloadRepositoryPipelineArtifactUseCase, DownloadRepositoryPipelineArtifactUseCase>();
        services.AddScoped<IListRepositoryPipelineDefinitionsUseCase, ListRepositoryPipelineDefinitionsUseCase>();
        services.AddScoped<ISaveRepositoryPipelineDefinitionUseCase, SaveRepositoryPipelineDefinitionUseCase>();
        services.AddScoped<IListRepositoryReleaseDefinitionsUseCase, ListRepositoryReleaseDefinitionsUseCase>();
        services.AddScoped<ISaveRepositoryReleaseDefinitionUseCase, SaveRepositoryReleaseDefinitionUseCase>();
        services.AddScoped<IListRepositoryReleasesUseCase, ListRepositoryReleasesUseCase>();
        services.AddScoped<ICreateRepositoryReleaseUseCase, CreateRepositoryReleaseUseCase>();
        services.AddScoped<IDeployRepositoryReleaseUseCase, DeployRepositoryReleaseUseCase>();

        // Admin - Users
        services.AddScoped<IListUserUseCase, ListUserUseCase>();
        // A user lookup sits in the admin group alongside create, update and delete. All of them
        // are resolved per scope, like the rest of the group.
        services.AddScoped<IGetUserUseCase, GetUserUseCase>();
        services.AddScoped<IRegisterAdminUseCase, RegisterAdminUseCase>();
        services.AddScoped<IUpdateAdminUserUseCase, UpdateAdminUserUseCase>();
        services.AddScoped<IDeleteAdminUserUseCase, DeleteAdminUserUseCase>();

        // Shared domain services
        services.AddScoped<IUserService, UserService>();

        // Admin - Companies
        services.AddScoped<IListCompaniesUseCase, ListCompaniesUseCase>();
        // Company queries and commands. Provisioning has its own use case, separate from
        // registration, so callers resolve it through its own interface.
        services.AddScoped<IGetCompanyByIdUseCase, GetCompanyByIdUseCase>();
        services.AddScoped<IRegisterCompanyUseCase, RegisterCompanyUseCase>();
        services.AddScoped<IUpdateCompanyUseCase, UpdateCompanyUseCase>();
        services.AddScoped<IDeleteCompanyUseCase, DeleteCompanyUseCase>();
        services.AddScoped<IProvisionCompanyUseCase, ProvisionCompanyUseCase>();

        // Admin - Commercial Modules
        services.AddScoped<IListCommercialModulesUseCase, ListCommercialModulesUseCase>();
        // Module subscription changes, then checkout as two steps: a preview interface and an
        // apply interface.
        services.AddScoped<IUpdateCompanyModuleSubscriptionUseCase, UpdateCompanyModuleSubscriptionUseCase>();
        services.AddScoped<IPreviewModuleCheckoutUseCase, PreviewModuleCheckoutUseCase>();
        services.AddScoped<IApplyModuleCheckoutUseCase, ApplyModuleCheckoutUseCase>();
        // The registrations from here on continue without further headings. They cover finance
        // receivables and payables, then fiscal documents and SPED batches, commercial customers
        // and orders, healthcare, human resources and PDF exports.
        services.AddScoped<IListFinanceBoardUseCase, ListFinanceBoardUseCase>();
        services.AddScoped<ISaveFinancialServiceItemUseCase, SaveFinancialServiceItemUseCase>();
        services.AddScoped<ISaveFinancialReceivableUseCase, SaveFinancialReceivableUseCase>();
        services.AddScoped<IRegisterFinancialPaymentUseCase, RegisterFinancialPaymentUseCase>();
        services.AddScoped<ISaveFinancialPayableUseCase, SaveFinancialPayableUseCase>();
        services.AddScoped<IRegisterFinancialPayablePaymentUseCase, RegisterFinancialPayablePaymentUseCase>();
        // Fiscal use cases. Any of them that needs the bound FiscalIntegration settings can inject
        // them, because the options were configured at the start of AddApplication.
        services.AddScoped<IListFiscalBoardUseCase, ListFiscalBoardUseCase>();
        services.AddScoped<ISaveFiscalIntegrationProfileUseCase, SaveFiscalIntegrationProfileUseCase>();
        services.AddScoped<ISaveFiscalDocumentUseCase, SaveFiscalDocumentUseCase>();
        services.AddScoped<IUpdateFiscalDocumentStatusUseCase, UpdateFiscalDocumentStatusUseCase>();
        services.AddScoped<ISaveAccountingLedgerEntryUseCase, SaveAccountingLedgerEntryUseCase>();
        // XML import and SPED preview, generation and download are each registered on their own,
        // so each can be injected independently of the others.
        services.AddScoped<IImportFiscalXmlUseCase, ImportFiscalXmlUseCase>();
        services.AddScoped<IPreviewSpedFiscalUseCase, PreviewSpedFiscalUseCase>();
        services.AddScoped<IGenerateSpedFiscalBatchUseCase, GenerateSpedFiscalBatchUseCase>();
        services.AddScoped<IDownloadSpedFiscalBatchUseCase, DownloadSpedFiscalBatchUseCase>();
        services.AddScoped<IListCommercialBoardUseCase, ListCommercialBoardUseCase>();
        services.AddScoped<ISaveCommercialCustomerUseCase, SaveCommercialCustomerUseCase>();
        services.AddScoped<ISaveCommercialContactUseCase, SaveCommercialContactUseCase>();
        services.AddScoped<ISaveCommercialOpportunityUseCase, SaveCommercialOpportunityUseCase>();
        services.AddScoped<ISaveCommercialServiceOrderUseCase, SaveCommercialServiceOrderUseCase>();
        // Healthcare use cases for patients, appointments, clinical templates and their fields,
        // and clinical encounters.
        services.AddScoped<IListHealthcareBoardUseCase, ListHealthcareBoardUseCase>();
        services.AddScoped<ISaveHealthcarePatientUseCase, SaveHealthcarePatientUseCase>();
        services.AddScoped<ISaveHealthcareAppointmentUseCase, SaveHealthcareAppointmentUseCase>();
        services.AddScoped<ISaveHealthcareClinicalTemplateUseCase, SaveHealthcareClinicalTemplateUseCase>();
        services.AddScoped<ISaveHealthcareClinicalTemplateFieldUseCase, SaveHealthcareClinicalTemplateFieldUseCase>();
        services.AddScoped<ISaveHealthcareClinicalEncounterUseCase, SaveHealthcareClinicalEncounterUseCase>();
        // Human resources starts here: employee list, lookup, registration and update, then
        // leaves, documents, benefits and payroll. Each list interface is paired with a save
        // interface.
        services.AddScoped<IListEmployeesUseCase, ListEmployeesUseCase>();
        services.AddScoped<IGetEmployeeUseCase, GetEmployeeUseCase>();
        services.AddScoped<IRegisterEmployeeUseCase, RegisterEmployeeUseCase>();
        services.AddScoped<IUpdateEmployeeUseCase, UpdateEmployeeUseCase>();
        services.AddScoped<IListEmployeeLeavesUseCase, ListEmployeeLeavesUseCase>();
        services.AddScoped<ISaveEmployeeLeaveUseCase, SaveEmployeeLeaveUseCase>();
        services.AddScoped<IListEmployeeDocumentsUseCase, ListEmployeeDocumentsUseCase>();
        services.AddScoped<ISaveEmployeeDocumentUseCase, SaveEmployeeDocumentUseCase>();
        services.AddScoped<IListEmployeeBenefitsUseCase, ListEmployeeBenefitsUseCase>();
        services.AddScoped<ISaveEmployeeBenefitUseCase, SaveEmployeeBenefitUseCase>();
        services.AddScoped<IListEmployeePayrollUseCase, ListEmployeePayrollUseCase>();
        services.AddScoped<ISaveEmployeePayrollUseCase, SaveEmployeePayrollUseCase>();
        services.AddScoped<IListPayrollSettingsUseCase, ListPayrollSettingsUseCase>();
        // Recruitment use cases, ending with the conversion of a candidate into an employee.
        services.AddScoped<IListRecruitmentBoardUseCase, ListRecruitmentBoardUseCase>();
        services.AddScoped<ISaveRecruitmentJobOpeningUseCase, SaveRecruitmentJobOpeningUseCase>();
        services.AddScoped<ISaveRecruitmentPipelineStageUseCase, SaveRecruitmentPipelineStageUseCase>();
        services.AddScoped<ISaveRecruitmentCandidateUseCase, SaveRecruitmentCandidateUseCase>();
        services.AddScoped<ISaveRecruitmentInterviewUseCase, SaveRecruitmentInterviewUseCase>();
        services.AddScoped<ISaveRecruitmentEvaluationUseCase, SaveRecruitmentEvaluationUseCase>();
        services.AddScoped<ISaveRecruitmentOfferUseCase, SaveRecruitmentOfferUseCase>();
        services.AddScoped<IConvertCandidateToEmployeeUseCase, ConvertCandidateToEmployeeUseCase>();
        // Onboarding use cases for plans, checklist items, document requests, tasks, policy
        // acceptances, journey steps and sending the invite.
        services.AddScoped<IListOnboardingBoardUseCase, ListOnboardingBoardUseCase>();
        services.AddScoped<ISaveOnboardingPlanUseCase, SaveOnboardingPlanUseCase>();
        services.AddScoped<ISaveOnboardingChecklistItemUseCase, SaveOnboardingChecklistItemUseCase>();
        services.AddScoped<ISaveOnboardingDocumentRequestUseCase, SaveOnboardingDocumentRequestUseCase>();
        services.AddScoped<ISaveOnboardingTaskUseCase, SaveOnboardingTaskUseCase>();
        services.AddScoped<ISaveOnboardingPolicyAcceptanceUseCase, SaveOnboardingPolicyAcceptanceUseCase>();
        services.AddScoped<ISaveOnboardingJourneyStepUseCase, SaveOnboardingJourneyStepUseCase>();
        services.AddScoped<ISendOnboardingInviteUseCase, SendOnboardingInviteUseCase>();
        // Time attendance use cases for schedules, schedules assigned to employees, time entries,
        // adjustments and time bank transactions.
        services.AddScoped<IListTimeAttendanceBoardUseCase, ListTimeAttendanceBoardUseCase>();
        services.AddScoped<ISaveWorkScheduleUseCase, SaveWorkScheduleUseCase>();
        services.AddScoped<ISaveEmployeeWorkScheduleUseCase, SaveEmployeeWorkScheduleUseCase>();
        services.AddScoped<ISaveTimeEntryUseCase, SaveTimeEntryUseCase>();
        services.AddScoped<ISaveTimeAdjustmentUseCase, SaveTimeAdjustmentUseCase>();
        services.AddScoped<ISaveTimeBankTransactionUseCase, SaveTimeBankTransactionUseCase>();
        // PDF export use cases for payroll payslips and healthcare encounters, prescriptions and
        // certificates. Each output type has its own interface.
        services.AddScoped<IExportPayrollPayslipPdfUseCase, ExportPayrollPayslipPdfUseCase>();
        services.AddScoped<IExportHealthcareEncounterPdfUseCase, ExportHealthcareEncounterPdfUseCase>();
        services.AddScoped<IExportHealthcarePrescriptionPdfUseCase, ExportHealthcarePrescriptionPdfUseCase>();
        services.AddScoped<IExportHealthcareCertificatePdfUseCase, ExportHealthcareCertificatePdfUseCase>();

        // Shared domain services
        services.AddScoped<IAddressService, AddressService>();

        // Role listing has only a query use case here; no role commands are registered in this
        // method.
        services.AddScoped<IListRolesUseCase, ListRolesUseCase>();

        // Admin - Jobs
        services.AddScoped<IListJobsUseCase, ListJobsUseCase>();
        // Job queries and commands. Unlike companies and menus, this group registers no delete use
        // case.
        services.AddScoped<IGetJobByIdUseCase, GetJobByIdUseCase>();
        services.AddScoped<IRegisterJobUseCase, RegisterJobUseCase>();
        services.AddScoped<IUpdateJobUseCase, UpdateJobUseCase>();

        // Admin - Menus
        services.AddScoped<IListMenusUseCase, ListMenusUseCase>();
        // Menu queries and commands. Uploading an icon is its own use case, apart from updating a
        // menu.
        services.AddScoped<IGetMenuByIdUseCase, GetMenuByIdUseCase>();
        services.AddScoped<IRegisterMenuUseCase, RegisterMenuUseCase>();
        services.AddScoped<IUpdateMenuUseCase, UpdateMenuUseCase>();
        services.AddScoped<IDeleteMenuUseCase, DeleteMenuUseCase>();
        services.AddScoped<IUploadMenuIconUseCase, UploadMenuIconUseCase>();
    }

    /// <summary>
    /// AddValidatorsFromAssemblyContaining scans the whole assembly that contains the given type.
    /// It registers every concrete AbstractValidator it finds as IValidator&lt;T&gt; for that
    /// validator's model, with FluentValidation's default scoped lifetime. A new validator class is
    /// therefore picked up automatically when it is placed in a scanned assembly, and needs no line
    /// here.
    /// </summary>
    private static void AddValidators(IServiceCollection services)
    {
        // RegisterUserValidator only serves to locate the assembly it belongs to. Any other type
        // from that same assembly would select the same set of validators.
        services.AddValidatorsFromAssemblyContaining<UseCases.User.Commands.Register.RegisterUserValidator>();
        // A second scan, rooted at LoginValidator, so validators in that class's assembly are
        // registered the same way. If the two roots lie in the same assembly, this call adds
        // nothing beyond the first scan.
        services.AddValidatorsFromAssemblyContaining<LoginValidator>();
    }
}
