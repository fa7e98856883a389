namespace HeadSetupProUI.Model.Enum
{
    /// <summary>
    /// Device modes (currentmode) values.
    /// </summary>
    public enum DeviceModeType
    {
        Recovery = 3
    }
}
