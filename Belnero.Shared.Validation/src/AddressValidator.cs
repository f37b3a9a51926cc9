/*
 * Checks a ResponseAddress: the zip code must be present and match a fixed digit pattern, and
 * number, neighborhood, city, state and country must each be non-empty, with messages from
 * ResourceMessageException.
 */
using FluentValidation;
using Belnero.Shared.Exceptions;
using Belnero.Shared.Response.Address;

namespace Belnero.Shared.Validation;

public class AddressValidator : AbstractValidator<ResponseAddress>
{
    public AddressValidator()
    {
        // The pattern allows exactly eight digits and nothing else, so "12345-678" fails on the
        // hyphen; under the default cascade an empty code can report both messages.
        RuleFor(a => a.ZipCode)
            .NotEmpty().WithMessage(ResourceMessageException.ADDRESS_ZIPCODE_EMPTY)
            .Matches(@"^\d{8}$").WithMessage(ResourceMessageException.ADDRESS_ZIPCODE_INVALID);

        RuleFor(a => a.Number)
            .NotEmpty().WithMessage(ResourceMessageException.ADDRESS_NUMBER_EMPTY);

        RuleFor(a => a.Neighborhood)
            .NotEmpty().WithMessage(ResourceMessageException.ADDRESS_NEIGHBORHOOD_EMPTY);

        RuleFor(a => a.City)
            .NotEmpty().WithMessage(ResourceMessageException.ADDRESS_CITY_EMPTY);

        RuleFor(a => a.State)
            .NotEmpty().WithMessage(ResourceMessageException.ADDRESS_STATE_EMPTY);

        RuleFor(a => a.Country)
            .NotEmpty().WithMessage(ResourceMessageException.ADDRESS_COUNTRY_EMPTY);
    }
}
