using System;
using Belnero.Shared.Response.Commercial;
using Belnero.Backend.Domain.Entities;
namespace Belnero.Backend.GeneratedMappings
{
    public static class CommercialContactToResponseCommercialContactMappingExtensions_F57C1400
    {
        public static void ApplyFromCommercialContact(this ResponseCommercialContact target, CommercialContact source)
        {
            if (target == null) throw new ArgumentNullException(nameof(target));
            if (source == null) throw new ArgumentNullException(nameof(source));

            target.Id = source.Id;
            target.CustomerId = source.CustomerId;
            target.Name = source.Name;
            target.RoleTitle = source.RoleTitle;
            target.Department = source.Department;
            target.Email = source.Email;
            target.Phone = source.Phone;
            target.MobilePhone = source.MobilePhone;
            target.PreferredChannel = source.PreferredChannel;
            target.DecisionRole = source.DecisionRole;
            target.Status = source.Status;
            target.IsPrimary = source.IsPrimary;
            target.Notes = source.Notes;
        }

        public static ResponseCommercialContact MapToResponseCommercialContact(this CommercialContact source)
        {
            if (source == null) throw new ArgumentNullException(nameof(source));

            var target = new ResponseCommercialContact();
            target.ApplyFromCommercialContact(source);
            return target;
        }

    }
}
