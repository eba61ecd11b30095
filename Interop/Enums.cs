namespace VALVINOR.Adi.Interop
{
    /// <summary>
    /// Hardware values read with AdiGetHardwareValue and written with AdiSetHardwareValue.
    /// </summary>
    public enum HardwareValue
    {
        CmosBatteryState = 1,
        UpsExists = 2,
        UPS_Low_Battery_Shutdown = 3,
    }

    public enum CmosBatteryState
    {
        Good = 0,
        Low = 1,
        Empty = 2,
    }

    public enum KeyCfgValue
    {
        Valid = 1,
    }

    public enum KeyLayerMode
    {
        Fixed = 0,
        Momentary = 1,
        Toggle = 2,
    }

    public enum ModuleHardwareValue
    {
        LightningReady = 1,
    }

    /// <summary>
    /// The module on interface IF1 or IF2.
    /// </summary>
    public enum ModuleNumber
    {
        Number1 = 1,
        Number2 = 2,
    }

    public enum PanelLockMode
    {
        AllCategories = 0,
    }
}
