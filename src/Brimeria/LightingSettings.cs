/*
 * Reads and writes the current user's Windows ambient (dynamic) lighting switch, the DWORD
 * AmbientLightingEnabled under HKEY_CURRENT_USER\Software\Microsoft\Lighting: 1 on, 0 off.
 */
using Microsoft.Win32;

namespace Brimeria
{
    public class LightingSettings
    {
        private const string LIGHTING_KEY = @"Software\Microsoft\Lighting";
        private const string ENABLED_VALUE = "AmbientLightingEnabled";

        /// <summary>
        /// A missing key or value counts as off, so nothing is written on a system without the
        /// switch.
        /// </summary>
        public bool IsAmbientLightingEnabled()
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(LIGHTING_KEY))
            {
                return key?.GetValue(ENABLED_VALUE) is int value && value == 1;
            }
        }

        public void SetAmbientLightingEnabled(bool enabled)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(LIGHTING_KEY))
            {
                key.SetValue(ENABLED_VALUE, enabled ? 1 : 0, RegistryValueKind.DWord);
            }
        }
    }
}
