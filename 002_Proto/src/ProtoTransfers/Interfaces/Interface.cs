/*
 * Declares the file-access and logging abstractions a host implements, supplying file paths, reads
 * and writes, and separate log channels for info, errors, warnings and network messages.
 */
namespace Proto.ProtoTransfers.Interfaces
{
    public interface IFileReader
    {
        string ReadFromFile(string fileName);

        void SaveToFile(string fileName, string content, bool append = false);

        string FilePath { get; }

        string AppPath { get; }
    }

    public interface ILog
    {
        void LogInfo(params object[] objs);
        void LogErr(params object[] objs);
        void LogWarn(params object[] objs);
        void LogNetMsg(params object[] objs);
        void LogNetMsgDetails(params object[] objs);
    }
}
