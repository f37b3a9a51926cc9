/*
 * Validates a menu entry before it is saved. Name, order and status rules apply to every entry.
 * The icon and route rules depend on ParentMenuId: entries that have a parent are checked as
 * submenus, and entries without one are checked as main menus.
 */
using FluentValidation;
using Belnero.Shared.Response.Menu;

namespace Belnero.Shared.Validation.Menu;

public sealed class MenuValidator : AbstractValidator<ResponseMenu>
{
    public MenuValidator()
    {
        RuleFor(menu => menu.Name)
            .NotEmpty().WithMessage("Informe o título do menu.")
            .MaximumLength(200).WithMessage("O título do menu deve ter no máximo 200 caracteres.");

        RuleFor(menu => menu.Order)
            .GreaterThanOrEqualTo(0)
            .WithMessage("A ordem do menu não pode ser negativa.");

        // The status arrives as text and must parse as a boolean, such as "true" or "False". A
        // null or any other text fails.
        RuleFor(menu => menu.ActiveToString)
            .Must(value => bool.TryParse(value, out _))
            .WithMessage("Selecione um status válido.");

        // The two conditions are exact opposites, so each menu gets exactly one of the icon rule
        // sets.
        When(menu => menu.ParentMenuId.HasValue, SetSubmenuValidations);
        When(menu => !menu.ParentMenuId.HasValue, SetMainMenuValidations);
    }

    /// <summary>
    /// Treats the icon as an image reference when it looks like a URL, a rooted path, a data URI or
    /// a file with an image extension. For example, "/img/home.png" passes and "bi bi-house" does
    /// not. Null or blank input returns false.
    /// </summary>
    private static bool IsImageIcon(string? icon)
    {
        if (string.IsNullOrWhiteSpace(icon))
            return false;

        return icon.StartsWith("http", StringComparison.OrdinalIgnoreCase)
            || icon.StartsWith("/", StringComparison.OrdinalIgnoreCase)
            || icon.StartsWith("data:image", StringComparison.OrdinalIgnoreCase)
            || icon.EndsWith(".png", StringComparison.OrdinalIgnoreCase)
            || icon.EndsWith(".svg", StringComparison.OrdinalIgnoreCase)
            || icon.EndsWith(".jpg", StringComparison.OrdinalIgnoreCase)
            || icon.EndsWith(".jpeg", StringComparison.OrdinalIgnoreCase);
    }

    private void SetSubmenuValidations()
    {
        RuleFor(menu => menu.Path)
            .NotEmpty().WithMessage("Informe a rota do submenu.")
            .Must(path => path?.StartsWith('/') ?? false)
            .WithMessage("A rota deve começar com '/'.");

        RuleFor(menu => menu.Icon)
            .Must(icon => icon?.StartsWith("bi ", StringComparison.OrdinalIgnoreCase) ?? false)
            .WithMessage("Informe uma classe de ícone Bootstrap válida.");
    }

    private void SetMainMenuValidations() => RuleFor(menu => menu.Icon)
        .Must(IsImageIcon)
        .WithMessage("Envie uma imagem válida para o menu principal.");
}
