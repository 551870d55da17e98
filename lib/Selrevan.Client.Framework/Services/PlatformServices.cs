using Selrevan.Client.IFramework;

namespace Selrevan.Client.Framework
{
    // The services below are registered in the container, but nothing calls into them: the wire
    // carries plain JSON, so the encryption and compression services have no work to do.

    /// <summary>加码服务</summary>
    public class EncryptionService : IEncryptionService
    {
    }

    /// <summary>压缩解压服务</summary>
    public class CompressService : ICompressService
    {
    }

    /// <summary>设备服务</summary>
    public class LocalDeviceService : ILocalDeviceService
    {
    }

    /// <summary>本地签入签出</summary>
    public class DataUpDownService : IDataUpDownService
    {
    }

    /// <summary>读卡服务</summary>
    public class ReadCardService : IReadCardService
    {
    }
}
