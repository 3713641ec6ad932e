/*
 * Error details; each new instance fills MachineInfo from a DiagnosticsReporter system
 * fingerprint.
 */
namespace Desktop.Commands
{
    public class CallbackError
    {
        public string UserMessage;
        public ErrorType ErrorType;
        public string Type;
        public string Message;
        public string StackTrace;
        public string MachineInfo = DiagnosticsReporter.CollectSystemInfo(false).BuildFingerprint();
    }
}
