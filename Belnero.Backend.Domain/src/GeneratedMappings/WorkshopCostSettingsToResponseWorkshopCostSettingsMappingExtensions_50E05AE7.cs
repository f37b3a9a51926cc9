/*
 * Maps a WorkshopCostSettings entity to its response type by assigning eleven properties one to
 * one: the technician count, working days, hours per day, productivity, the four cost groups, and
 * the tax and margin percentages. MapToResponseWorkshopCostSettings allocates the response and
 * delegates to ApplyToWorkshopCostSettings.
 */
using System;
using System.Linq;

namespace Belnero.Backend.GeneratedMappings
{
    /// <summary>
    /// Generated mapping extensions for Belnero.Backend.Domain.Entities.WorkshopCostSettings -> Belnero.Shared.Response.Workshop.ResponseWorkshopCostSettings.
    /// </summary>
    public static class WorkshopCostSettingsToResponseWorkshopCostSettingsMappingExtensions_50E05AE7
    {
        /// <summary>
        /// Applies values from the source instance to the target instance.
        /// </summary>
        public static void ApplyToWorkshopCostSettings(this global::Belnero.Shared.Response.Workshop.ResponseWorkshopCostSettings target, global::Belnero.Backend.Domain.Entities.WorkshopCostSettings source)
        {
            // Target is checked before source, so with both null the exception names target. No
            // field is touched on either failure.
            if (target == null)
            {
                throw new global::System.ArgumentNullException(nameof(target));
            }

            if (source == null)
            {
                throw new global::System.ArgumentNullException(nameof(source));
            }

            target.Id = source.Id;
            // Counts and percentages are passed through without range checks or conversion, so a
            // zero or negative value in the source appears unchanged in the response.
            target.TechnicianCount = source.TechnicianCount;
            target.WorkingDaysPerMonth = source.WorkingDaysPerMonth;
            target.HoursPerDay = source.HoursPerDay;
            target.ProductivityPercent = source.ProductivityPercent;
            // No totals or rates are derived here; the four cost fields arrive in the response
            // exactly as stored on the source.
            target.FixedCosts = source.FixedCosts;
            target.PayrollCosts = source.PayrollCosts;
            target.VariableCosts = source.VariableCosts;
            target.OtherCosts = source.OtherCosts;
            target.TaxPercent = source.TaxPercent;
            target.DesiredMarginPercent = source.DesiredMarginPercent;
        }

        /// <summary>
        /// Creates a new Belnero.Shared.Response.Workshop.ResponseWorkshopCostSettings from the source instance.
        /// </summary>
        public static global::Belnero.Shared.Response.Workshop.ResponseWorkshopCostSettings MapToResponseWorkshopCostSettings(this global::Belnero.Backend.Domain.Entities.WorkshopCostSettings source)
        {
            if (source == null)
            {
                throw new global::System.ArgumentNullException(nameof(source));
            }

            var target = new global::Belnero.Shared.Response.Workshop.ResponseWorkshopCostSettings();
            ApplyToWorkshopCostSettings(target, source);
            return target;
        }
    }
}
