/*
 * Error categories: the first four take 0 to 3, and Misc is fixed at 99.
 */
namespace PrintCostCalculator3d.Enums;

public enum ErrorType
{
    UnhandledException,
    RestApiCommunicationError,
    WebSocketError,
    AccessViolation,
    Misc = 99
}
