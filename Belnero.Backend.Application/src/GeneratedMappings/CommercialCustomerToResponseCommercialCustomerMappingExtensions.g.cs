using System;
using Belnero.Shared.Response.Commercial;
using Belnero.Backend.Domain.Entities;
namespace Belnero.Backend.GeneratedMappings
{
    public static class CommercialCustomerToResponseCommercialCustomerMappingExtensions_1CEAA718
    {
        public static void ApplyFromCommercialCustomer(this ResponseCommercialCustomer target, CommercialCustomer source)
        {
            if (target == null) throw new ArgumentNullException(nameof(target));
            if (source == null) throw new ArgumentNullException(nameof(source));

            target.Id = source.Id;
            target.CustomerNumber = source.CustomerNumber;
            target.Name = source.Name;
            target.LegalName = source.LegalName;
            target.CustomerType = source.CustomerType;
            target.Document = source.Document;
            target.Email = source.Email;
            target.Phone = source.Phone;
            target.Website = source.Website;
            target.Segment = source.Segment;
            target.Source = source.Source;
            target.Status = source.Status;
            target.AddressLine = source.AddressLine;
            target.City = source.City;
            target.State = source.State;
            target.ZipCode = source.ZipCode;
            target.Country = source.Country;
            target.Notes = source.Notes;
        }

        public static ResponseCommercialCustomer MapToResponseCommercialCustomer(this CommercialCustomer source)
        {
            if (source == null) throw new ArgumentNullException(nameof(source));

            var target = new ResponseCommercialCustomer();
            target.ApplyFromCommercialCustomer(source);
            return target;
        }

    }
}
