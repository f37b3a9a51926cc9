namespace Belnero.Backend.Application.Validators.DevOpsValidator;
