namespace Selrevan.Client.Common.Controls
{
    /// <summary>
    /// Kind of group tree a StationTree shows.
    /// </summary>
    public enum EnumGroupType
    {
        eDeviceGroup = 0,
        eUserGroup = 1
    }
}
