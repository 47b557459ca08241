namespace DalleTro.RadioNetworkEditor.Properties {
    using System.Configuration;

    // The hand-written half of Settings (Settings.Designer.cs is the generated half).
    internal sealed partial class Settings {

        public Settings() {
            // Hooking the event in the constructor makes every Save() go through the reassignment
            // below, whichever code calls it.
            this.SettingsSaving += this.SettingsSavingEventHandler;
        }

        // Mono's settings provider writes every user setting on Save(), but a setting that
        // still holds its default value is written as an empty <value/>; after a restart a
        // string setting then reads back as "" (CoordinateFormat "" breaks Enum.Parse in
        // MainForm.LoadOptions). Re-assigning each value before saving makes the provider
        // serialize the real value. On .NET Framework this only rewrites the same values.
        private void SettingsSavingEventHandler(object sender, System.ComponentModel.CancelEventArgs e) {
            foreach (SettingsProperty property in this.Properties) {
                // Reading through the indexer yields the current value, or the default if unset,
                // and writing it back marks it as set.
                this[property.Name] = this[property.Name];
            }
        }
    }
}
