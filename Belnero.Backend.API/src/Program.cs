/*
 * Configures and starts the web host. It registers controllers with the global exception and
 * validation filters and a custom JSON string converter, wires the application, infrastructure and
 * JWT services, and sets up Redis with the scoped user-context cache services. It then runs
 * database migrations in a temporary scope before mapping controllers and serving requests.
 */
using Belnero.Backend.API.Converters;
using Belnero.Backend.API.Filters;
using Belnero.Backend.Application;
using Belnero.Backend.Application.Services.Cache;
using Belnero.Backend.Domain.Entities;
using Belnero.Backend.Infrastructure;
using Belnero.Backend.Infrastructure.Cache;
using Belnero.Backend.Infrastructure.Extensions;
using Belnero.Backend.Infrastructure.Migrations;
using Belnero.Backend.Infrastructure.Security.Tokens.Configurator;
using StackExchange.Redis;

var builder = WebApplication.CreateBuilder(args);
var configuration = builder.Configuration;

builder.Services.AddControllers(options =>
{
    options.Filters.Add<ExceptionFilter>();
    options.Filters.Add<ValidationFilter>();
    // Non-nullable reference properties are not made required automatically, so MVC model
    // validation does not flag them and FluentValidation in ValidationFilter handles those rules.
    options.SuppressImplicitRequiredAttributeForNonNullableReferenceTypes = true;
}).AddJsonOptions(options => options.JsonSerializerOptions.Converters.Add(new StringConverter()));

builder.Services.AddHttpContextAccessor();
builder.Services.AddApplication(configuration);
builder.Services.AddInfrastructure(configuration);
builder.Services.AddJwtAuthentication(configuration);

builder.Services.Configure<RedisOptions>(configuration.GetSection("Settings:Redis"));
// The factory runs the first time the multiplexer is resolved, and that one connection is shared
// as a singleton; the connection string key must be present.
builder.Services.AddSingleton<IConnectionMultiplexer>(_ =>
    ConnectionMultiplexer.Connect(configuration["Settings:Redis:ConnectionString"]!));
builder.Services.AddScoped<IUserContextCache, UserContextCache>();
builder.Services.AddScoped<IUserContextService, UserContextService>();

var app = builder.Build();

// Migrations run before the pipeline is built, so the server starts only after they finish, and a
// failure stops startup.
using (var scope = app.Services.CreateScope())
{
    DatabaseMigration.Migrate(configuration.ConectionString(), scope.ServiceProvider);
}

app.UseStaticFiles();
// Authentication must come before authorization so the user is known when policies such as
// [Authorize] are evaluated.
app.UseAuthentication();
app.UseAuthorization();
app.MapControllers();

app.Run();

public partial class Program;
