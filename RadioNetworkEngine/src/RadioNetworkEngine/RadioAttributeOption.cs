using System;

namespace DalleTro.RadioNetworkEngine
{
    /// <summary>One choice of a list attribute: the text shown and the value written to the radio.</summary>
    [Serializable]
    public class RadioAttributeOption
    {
        public RadioAttributeOption(string attributeName)
        {
        }

        public string Display { get; set; }
        public string Value { get; set; }

        /// <summary>
        /// Returning Display makes list controls show the option's text, not the value written to
        /// the radio.
        /// </summary>
        public override string ToString()
        {
            return Display;
        }
    }

    /// <summary>A factory setting of a radio template: its name and the value the factory command loads.</summary>
    [Serializable]
    public class FactorySetting
    {
        public string Name { get; set; }
        public int Value { get; set; }

        /// <summary>
        /// Returning Name makes lists show the setting by name.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }
}
