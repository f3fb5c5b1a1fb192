/*
 * Connection states numbered 0 to 9 in order, from NoConnection through Connection and Stopping to
 * ConnectionFailed.
 */
namespace lanmevio.insopm {
    public enum ServiceStatusValueEnum : int {
        NoConnection = 0,
        ConnectionIsToBeEstablished = 1,
        WaitungForConnection = 2,
        ConnectionTest = 3,
        SearchingForService = 4,
        ServiceFound = 5,
        Connecting = 6,
        Connection = 7,
        Stopping = 8,
        ConnectionFailed = 9
    }
}
