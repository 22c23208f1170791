// Stand-in for the host program's device interface: the phone, its memories and its transfers.
namespace Kies.Interface.Device
{
    using System;
    using System.Data;

    public enum ConnectionMode
    {
        None,
        Msc,
        Wpd
    }

    public enum DeviceConnectMode
    {
        MSC,
        MTP
    }

    /// <summary>
    /// Memories of the phone; Total stands for all of them.
    /// </summary>
    public enum EMemoryType
    {
        Total,
        Internal,
        Internal2,
        Internal3,
        External,
        External2
    }

    public enum EContentsType
    {
        EBook
    }

    public enum CallStatus
    {
        Success,
        Fail
    }

    public enum CallError
    {
        None
    }

    public class TransferFileInfo
    {
        public string Path { get; set; }
    }

    public class CallbackInfo
    {
        public CallStatus Status { get; set; }

        public CallError Error { get; set; }

        public TransferFileInfo FileInfo { get; set; }
    }

    /// <summary>
    /// Connection of one memory of the phone, named by its position ("in", "out_add1", ...).
    /// </summary>
    public interface IDeviceConnectionInfo
    {
        ConnectionMode ConnectionMode { get; }

        IDeviceHelper Parent { get; }

        string Position { get; }
    }

    public interface IDeviceHelper
    {
        /// <summary>
        /// Raised with a PC folder whose e-books are to be added to the phone.
        /// </summary>
        event Action<string> setEBookSourcePathEvent;

        DeviceConnectMode DeviceConnectionMode { get; }

        IDeviceConnectionInfo GetConnectionInfo(string position);

        /// <summary>
        /// Adds a row to the table for each e-book of each memory.
        /// </summary>
        void ReadEBooks(DataTable table);

        void TransferToDevice(IDeviceConnectionInfo target, string[] files);

        /// <summary>
        /// Copies each phone file into the PC folder and calls back for each one.
        /// </summary>
        void TransferToPC(IDeviceConnectionInfo source, string[] paths, ulong totalSize, string folder, Func<CallbackInfo, bool> callback, bool move, bool overwrite);
    }
}
