/*
 * EF Core context that registers the domain entities by reflection, then adds composite keys,
 * relationships, column renames and jsonb types under a snake_case naming convention. Converters
 * store every DateTime and DateTimeOffset as UTC. The order in OnModelCreating matters: strings
 * are made nullable before the configuration classes run, and the devops rename and the Product
 * table come after them, so those steps see or override what the configurations set.
 */
using Belnero.Backend.Domain.Entities;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;

namespace Belnero.Backend.Infrastructure.DataAcess;

/// <summary>
/// Tables and columns are snake_case, as the migrations create them; the maps in Mappings override that where they differ.
/// </summary>
public class PartnerWordDbContext(DbContextOptions options) : DbContext(options)
{
    /// <summary>
    /// Applied for each context instance, whatever options were passed, so a property such as
    /// RegisterDate maps to register_date.
    /// </summary>
    protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder) =>
        optionsBuilder.UseSnakeCaseNamingConvention();

    protected override void ConfigureConventions(ModelConfigurationBuilder configurationBuilder)
    {
        configurationBuilder.Properties<DateTime>().HaveConversion<UtcDateTimeConverter>();
        configurationBuilder.Properties<DateTime?>().HaveConversion<UtcDateTimeConverter>();
        configurationBuilder.Properties<DateTimeOffset>().HaveConversion<UtcDateTimeOffsetConverter>();
        configurationBuilder.Properties<DateTimeOffset?>().HaveConversion<UtcDateTimeOffsetConverter>();
    }

    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {
        // Every concrete BaseEntity subclass in the Entities namespace joins the model, except
        // UserOwner; an entity placed in another namespace is left out unless it is registered
        // elsewhere.
        var entityTypes = typeof(BaseEntity).Assembly.GetTypes()
            .Where(type => type is { IsClass: true, IsAbstract: false, Namespace: "Belnero.Backend.Domain.Entities" } && type.IsSubclassOf(typeof(BaseEntity)) && type != typeof(UserOwner));
        foreach (var type in entityTypes)
            modelBuilder.Entity(type);

        // Composite primary keys for join entities, which replace the inherited Id as the key.
        modelBuilder.Entity<UserRole>().HasKey(x => new { x.UserId, x.RoleId });
        modelBuilder.Entity<UserMenuRole>().HasKey(x => new { x.CompanyId, x.MenuId, x.RoleId });
        modelBuilder.Entity<UserPhone>().HasKey(x => new { x.UserId, x.PhoneId });
        modelBuilder.Entity<CompanyPhone>().HasKey(x => new { x.CompanyId, x.PhoneId });
        modelBuilder.Entity<UserEmail>().HasKey(x => new { x.UserId, x.EmailId });
        modelBuilder.Entity<CompanyEmail>().HasKey(x => new { x.CompanyId, x.EmailId });
        modelBuilder.Entity<RoleMenuPermission>().HasKey(x => new { x.RoleId, x.MenuId });
        modelBuilder.Entity<RoleClaim>().HasKey(x => new { x.RoleId, x.ClaimId });
        modelBuilder.Entity<CommercialModuleDependency>().HasKey(x => new { x.ModuleId, x.RequiredModuleId });
        // The second relationship has no inverse collection, so only Dependencies lists what a
        // module requires.
        modelBuilder.Entity<CommercialModuleDependency>().HasOne(x => x.Module).WithMany(m => m.Dependencies).HasForeignKey(x => x.ModuleId);
        modelBuilder.Entity<CommercialModuleDependency>().HasOne(x => x.RequiredModule).WithMany().HasForeignKey(x => x.RequiredModuleId);

        modelBuilder.Entity<User>(user =>
        {
            // Most foreign keys here start with Id, which convention would not pair with their
            // navigations, and the self-reference pairs ReportsToUser with Subordinates.
            user.ToTable("user");
            user.HasOne(x => x.Status).WithMany().HasForeignKey(x => x.IdStatus);
            user.HasOne(x => x.Address).WithMany().HasForeignKey(x => x.IdAddress);
            user.HasOne(x => x.Document).WithMany().HasForeignKey(x => x.IdDocument);
            user.HasOne(x => x.CurrentCompany).WithMany().HasForeignKey(x => x.CurrentCompanyId);
            user.HasOne(x => x.Job).WithMany(x => x.Users).HasForeignKey(x => x.JobId);
            user.HasOne(x => x.ReportsToUser).WithMany(x => x.Subordinates).HasForeignKey(x => x.ReportsToUserId);
        });
        modelBuilder.Entity<Company>(company =>
        {
            company.HasOne(x => x.Address).WithMany().HasForeignKey(x => x.IdAddress);
            company.HasOne(x => x.Document).WithMany().HasForeignKey(x => x.IdDocument);
            company.HasOne(x => x.Owner).WithMany().HasForeignKey(x => x.IdUserOwner);
        });
        // Columns whose names differ from the snake_case default; for example, CompanyId would
        // give company_id, but the column is id_company.
        modelBuilder.Entity<Job>().Property(x => x.CompanyId).HasColumnName("id_company");
        modelBuilder.Entity<JobAssignment>().Property(x => x.JobId).HasColumnName("id_job");
        modelBuilder.Entity<JobAssignment>().HasOne(x => x.User).WithMany(x => x.JobAssignments).HasForeignKey(x => x.IdUser);
        modelBuilder.Entity<Menu>().Property(x => x.Order).HasColumnName("display_order");
        modelBuilder.Entity<PayrollLegalBracket>().Property(x => x.Order).HasColumnName("display_order");
        modelBuilder.Entity<RecruitmentPipelineStage>().Property(x => x.Order).HasColumnName("display_order");

        // These JSON payload properties are given the jsonb column type.
        modelBuilder.Entity<CommercialModule>().Property(x => x.FeaturesJson).HasColumnType("jsonb");
        modelBuilder.Entity<DevOpsPipelineDefinition>().Property(x => x.VariablesJson).HasColumnType("jsonb");
        modelBuilder.Entity<DevOpsRelease>().Property(x => x.VariablesJson).HasColumnType("jsonb");
        modelBuilder.Entity<DevOpsRelease>().Property(x => x.DefinitionStagesJson).HasColumnType("jsonb");
        modelBuilder.Entity<DevOpsRelease>().Property(x => x.StagesJson).HasColumnType("jsonb");
        modelBuilder.Entity<DevOpsReleaseDefinition>().Property(x => x.VariablesJson).HasColumnType("jsonb");
        modelBuilder.Entity<DevOpsReleaseDefinition>().Property(x => x.StagesJson).HasColumnType("jsonb");
        modelBuilder.Entity<HealthcareClinicalEncounter>().Property(x => x.TemplatePayloadJson).HasColumnType("jsonb");
        modelBuilder.Entity<HealthcareClinicalTemplateField>().Property(x => x.OptionsJson).HasColumnType("jsonb");

        // Strings the entities declare non-nullable may still be NULL in their columns; the columns themselves say what is required.
        foreach (var property in modelBuilder.Model.GetEntityTypes().SelectMany(e => e.GetProperties()).Where(p => p.ClrType == typeof(string) && !p.IsKey()))
            property.IsNullable = true;

        // Runs after the nullable pass, so a configuration class can still mark a string as
        // required.
        modelBuilder.ApplyConfigurationsFromAssembly(typeof(PartnerWordDbContext).Assembly);

        // Renames any table whose name starts with dev_ops_, including names set by the
        // configurations, so dev_ops_release becomes devops_release.
        foreach (var entity in modelBuilder.Model.GetEntityTypes())
            if (entity.GetTableName() is { } table && table.StartsWith("dev_ops_"))
                entity.SetTableName("devops_" + table["dev_ops_".Length..]);
        // Set after the configurations, so this table name wins over any they give Product.
        modelBuilder.Entity<Product>().ToTable("products");
    }

    /// <summary>
    /// Utc values pass through, Local ones are converted, and Unspecified ones are relabelled as
    /// UTC without shifting, so an Unspecified 10:00 is stored as 10:00 UTC; values read back are
    /// marked Utc.
    /// </summary>
    public sealed class UtcDateTimeConverter() : ValueConverter<DateTime, DateTime>(
        value => value.Kind == DateTimeKind.Utc ? value : value.Kind == DateTimeKind.Local ? value.ToUniversalTime() : DateTime.SpecifyKind(value, DateTimeKind.Utc),
        value => DateTime.SpecifyKind(value, DateTimeKind.Utc));

    /// <summary>
    /// Stores the same instant at zero offset, so 10:00 at -03:00 becomes 13:00 at +00:00; values
    /// read back are unchanged.
    /// </summary>
    public sealed class UtcDateTimeOffsetConverter() : ValueConverter<DateTimeOffset, DateTimeOffset>(
        value => value.ToUniversalTime(),
        value => value);
}
