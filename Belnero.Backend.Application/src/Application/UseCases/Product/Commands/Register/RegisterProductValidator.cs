using FluentValidation;
using Belnero.Backend.Domain.Entities;
using Belnero.Shared.Request.Product;
using static Belnero.Shared.Exceptions.ResourceMessageException;

namespace Belnero.Backend.Application.UseCases.Product.Commands.Register
{
    /// <summary>
    /// Name is the only required field. Description and BarCode may be left out.
    /// </summary>
    public class RegisterProductValidator : AbstractValidator<RequestProduct>
    {
        public RegisterProductValidator()
        {
            RuleFor(product => product.Name)
               .NotEmpty()
               .WithMessage(NAME_EMPTY);
        }
    }
}
