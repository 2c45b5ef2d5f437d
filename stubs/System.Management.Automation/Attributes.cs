// Stand-in for Windows PowerShell (System.Management.Automation): the cmdlet attributes
// that the project's command classes carry. The engine (Engine.cs) reads them to find
// commands and bind parameters.
using System;

namespace System.Management.Automation
{
    public enum ConfirmImpact { None, Low, Medium, High }

    public abstract class CmdletCommonMetadataAttribute : Attribute
    {
        public bool SupportsShouldProcess { get; set; }
        public bool SupportsTransactions { get; set; }
        public ConfirmImpact ConfirmImpact { get; set; }
        public string DefaultParameterSetName { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CmdletAttribute : CmdletCommonMetadataAttribute
    {
        public CmdletAttribute(string verbName, string nounName)
        {
            VerbName = verbName;
            NounName = nounName;
        }
        public string VerbName { get; private set; }
        public string NounName { get; private set; }
    }

    public abstract class ParsingBaseAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = true)]
    public sealed class ParameterAttribute : ParsingBaseAttribute
    {
        public const string AllParameterSets = "__AllParameterSets";
        public ParameterAttribute() { ParameterSetName = AllParameterSets; Position = int.MinValue; }
        public string ParameterSetName { get; set; }
        public bool Mandatory { get; set; }
        public int Position { get; set; }
        public bool ValueFromPipeline { get; set; }
        public bool ValueFromPipelineByPropertyName { get; set; }
        public bool ValueFromRemainingArguments { get; set; }
        public string HelpMessage { get; set; }
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Class)]
    public sealed class AliasAttribute : ParsingBaseAttribute
    {
        public AliasAttribute(params string[] aliasNames) { AliasNames = aliasNames ?? new string[0]; }
        public string[] AliasNames { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class OutputTypeAttribute : Attribute
    {
        /// <summary>
        /// Both constructors ignore their argument and the attribute keeps no output types, unlike
        /// PowerShell, which stores them in its Type property.
        /// </summary>
        public OutputTypeAttribute(params Type[] type) { }
        public OutputTypeAttribute(params string[] type) { }
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class CredentialAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class AllowNullAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class AllowEmptyStringAttribute : Attribute { }

    /// <summary>Checks a bound value; throws ValidationMetadataException when it fails.</summary>
    public abstract class ValidateArgumentsAttribute : Attribute
    {
        internal abstract void Validate(object value);
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class ValidateNotNullOrEmptyAttribute : ValidateArgumentsAttribute
    {
        internal override void Validate(object value)
        {
            // Only a null, an empty string or an empty array fails here; an array holding a null
            // or empty-string element passes, unlike PowerShell, which rejects such an element.
            if (value == null || (value is string && ((string)value).Length == 0))
                throw new ValidationMetadataException("The argument is null or empty. Provide an argument that is not null or empty, and then try the command again.");
            var arr = value as Array;
            if (arr != null && arr.Length == 0)
                throw new ValidationMetadataException("The argument is null, empty, or an element of the argument collection contains a null value.");
        }
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class ValidateSetAttribute : ValidateArgumentsAttribute
    {
        public ValidateSetAttribute(params string[] validValues) { ValidValues = validValues; IgnoreCase = true; }
        public string[] ValidValues { get; private set; }
        public bool IgnoreCase { get; set; }
        internal override void Validate(object value)
        {
            foreach (object v in Engine.Elements(value))
            {
                string s = v == null ? null : v.ToString();
                bool ok = false;
                foreach (string valid in ValidValues)
                    if (string.Equals(valid, s, IgnoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal)) ok = true;
                if (!ok)
                    throw new ValidationMetadataException(string.Format("The argument \"{0}\" does not belong to the set \"{1}\" specified by the ValidateSet attribute. Supply an argument that is in the set and then try the command again.", s, string.Join(",", ValidValues)));
            }
        }
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class ValidateRangeAttribute : ValidateArgumentsAttribute
    {
        public ValidateRangeAttribute(object minRange, object maxRange) { MinRange = minRange; MaxRange = maxRange; }
        public object MinRange { get; private set; }
        public object MaxRange { get; private set; }
        internal override void Validate(object value)
        {
            foreach (object v in Engine.Elements(value))
            {
                // A null element passes here; PowerShell's ValidateRange rejects a null argument.
                if (v == null) continue;
                // Numbers of different types (an int against a uint bound) are compared in a common type, as PowerShell does.
                bool numbers = Converter.IsNumber(v) && Converter.IsNumber(MinRange) && Converter.IsNumber(MaxRange);
                var c = numbers ? Convert.ToDecimal(v) : v as IComparable;
                object min = numbers ? Convert.ToDecimal(MinRange) : Convert.ChangeType(MinRange, v.GetType());
                object max = numbers ? Convert.ToDecimal(MaxRange) : Convert.ChangeType(MaxRange, v.GetType());
                if (c.CompareTo(min) < 0)
                    throw new ValidationMetadataException(string.Format("The {0} argument is less than the minimum allowed range of {1}. Supply an argument that is greater than or equal to {1} and then try the command again.", v, MinRange));
                if (c.CompareTo(max) > 0)
                    throw new ValidationMetadataException(string.Format("The {0} argument is greater than the maximum allowed range of {1}. Supply an argument that is less than or equal to {1} and then try the command again.", v, MaxRange));
            }
        }
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class ValidateLengthAttribute : ValidateArgumentsAttribute
    {
        public ValidateLengthAttribute(int minLength, int maxLength) { MinLength = minLength; MaxLength = maxLength; }
        public int MinLength { get; private set; }
        public int MaxLength { get; private set; }
        internal override void Validate(object value)
        {
            foreach (object v in Engine.Elements(value))
            {
                string s = v as string;
                // An element that is not a string is skipped here; PowerShell's ValidateLength
                // rejects it as not a string.
                if (s == null) continue;
                if (s.Length < MinLength)
                    throw new ValidationMetadataException(string.Format("The number of characters ({0}) in the argument is too small. Specify an argument whose length is greater than or equal to \"{1}\" and then try the command again.", s.Length, MinLength));
                if (s.Length > MaxLength)
                    throw new ValidationMetadataException(string.Format("The character length of the {0} argument is too long. Shorten the character length of the argument so it is fewer than or equal to \"{1}\" characters, and then try the command again.", s.Length, MaxLength));
            }
        }
    }
}
