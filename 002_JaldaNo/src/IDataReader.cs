/*
 * Declares a contract for reading session entries, validating device requests and setting options.
 */
using System.Collections.Generic;

public interface IDataReader
{
    /// <summary>
    /// All three results come back through out parameters rather than a return value.
    /// </summary>
    void ReadEntries(ClientSession session, out List<string> driverNames, out int index, out bool boot);

    GalroLio.Common.RaUaErrorCode ValidateRequest(bool cbt, bool blockSize, string blockLevelDevSig, string deviceSerialNumber);

    bool IsReady();

    void SetOption(string friendlyName, bool driverOnly);
}
