namespace HeadSetupProUI.Model
{
    /// <summary>
    /// The settings definition of one product, as the device configuration file holds it.
    /// </summary>
    public class DeviceConfiguration
    {
    }
}
