/*
 * Checks a product request: the name is required, and the name, description and barcode each have
 * a length cap.
 */
using FluentValidation;
using Belnero.Shared.Request.Product;

namespace Belnero.Shared.Validation.Product;

public sealed class ProductValidator : AbstractValidator<RequestProduct>
{
    public ProductValidator()
    {
        RuleFor(product => product.Name)
            .NotEmpty().WithMessage("Informe o nome do produto.")
            .MaximumLength(200).WithMessage("O nome deve ter no máximo 200 caracteres.");

        // Description and BarCode have only length limits, so null or empty values pass.
        RuleFor(product => product.Description)
            .MaximumLength(500).WithMessage("A descrição deve ter no máximo 500 caracteres.");

        RuleFor(product => product.BarCode)
            .MaximumLength(100).WithMessage("O código de barras deve ter no máximo 100 caracteres.");
    }
}
