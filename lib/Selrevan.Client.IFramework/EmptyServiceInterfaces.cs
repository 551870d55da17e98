namespace Selrevan.Client.IFramework
{
    // Services that are registered or declared but have no member anyone calls.

    public interface IEncryptionService
    {
    }

    public interface ICompressService
    {
    }

    public interface ICCTVPlaySetting
    {
    }

    public interface IConfigService
    {
    }

    public interface ILocalDeviceService
    {
    }

    public interface IToolBarService
    {
    }

    public interface IDataUpDownService
    {
    }

    public interface IReadCardService
    {
    }
}
