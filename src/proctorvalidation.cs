/*
 * Validates one edited row of mold and moisture-can weights at row level. It takes the row bound
 * through a BindingGroup and first rejects any of six empty columns. It then checks that the
 * weights are positive and rise in the expected order. It returns the message of the first failing
 * check, or a valid result.
 */
using System;
using System.Data;
using System.Windows.Controls;
using System.Windows.Data;



namespace JalvaTra
{
    public class proctorvalidation : ValidationRule
    {
        public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
        {
            // The rule receives the whole BindingGroup rather than a single cell value, so it can
            // compare columns with each other.
            BindingGroup group = (BindingGroup)value;

            // Only the first item of the group is checked.
            DataRowView rowView = (DataRowView)group.Items[0];
            if (rowView["moldplate"] == DBNull.Value)
            {
                return new ValidationResult(false, "Mold + Base plate can not be empty");

            }
            if (rowView["moldplatemsoil"] == DBNull.Value)
            {
                return new ValidationResult(false, "Mold + Base plate + Moist soil can not be empty");

            }
            // The can number is only checked for presence and is never parsed.
            if (rowView["canno"] == DBNull.Value)
            {
                return new ValidationResult(false, "Can No can not be empty");

            }
            if (rowView["can"] == DBNull.Value)
            {
                return new ValidationResult(false, "Moisture can,(g) can not be empty");

            }
            if (rowView["canmsoil"] == DBNull.Value)
            {
                return new ValidationResult(false, "Can + Moist soil can not be empty");

            }
            if (rowView["candsoil"] == DBNull.Value)
            {
                return new ValidationResult(false, "Can + Dry soil can not be empty");
            }

            if (Convert.ToDouble(rowView["moldplate"].ToString()) <= 0)
            {
                return new ValidationResult(false, "Mold + Base plate Must be greater than 0");

            }
            // The comparisons use "<", so equal weights pass: a mold of 4200 with moist soil of
            // 4200 is accepted.
            if (Convert.ToDouble(rowView["moldplatemsoil"].ToString()) < Convert.ToDouble(rowView["moldplate"].ToString()))
            {
                return new ValidationResult(false, "Mold + Base plate + Moist soil must be greater than Mold + Base plate");
            }
            if (Convert.ToDouble(rowView["can"].ToString()) <= 0)
            {
                return new ValidationResult(false, "Moisture can,(g) must be greater than 0");
            }
            if (Convert.ToDouble(rowView["candsoil"].ToString()) < Convert.ToDouble(rowView["can"].ToString()))
            {
                return new ValidationResult(false, "Can + Dry soil (g) must be greater than Moisture can,(g)");
            }
            // Together with the check above, this requires can <= can + dry soil <= can + moist
            // soil; for example 20, 45, 50 passes.
            if (Convert.ToDouble(rowView["canmsoil"].ToString()) < Convert.ToDouble(rowView["candsoil"].ToString()))
            {
                return new ValidationResult(false, "Can + Moist soil (g) must be greater than Can + Dry soil (g)");
            }
            return ValidationResult.ValidResult;
        }
    }
}
