/*
 * Rejects page numbers above 1000 with a validation message; zero and negative page numbers pass
 * this rule.
 */
using FluentValidation;
using Belnero.Shared.Request.Shared;
using static Belnero.Shared.Exceptions.ResourceMessageException;

namespace Belnero.Backend.Application.UseCases.Product.Queries.ListProducts
{
    public class ListProductsValidator : AbstractValidator<PageParams>
    {
        public ListProductsValidator()
        {
            RuleFor(pg => pg.page)
                .LessThanOrEqualTo(1000)
                .WithMessage("Insira um numero de pagina valido.");
        }
    }
}
