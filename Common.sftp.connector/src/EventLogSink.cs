/*
 * Formats each Serilog event with one output template and writes it to the Windows event log under
 * a single source. Error and Fatal become error entries, Warning becomes a warning entry, and
 * every other level becomes information. The event id comes from the event's EventID property. The
 * extension method adds the sink to a logger configuration with a minimum level, so Serilog drops
 * weaker events before Emit sees them. The source is registered at most once, in the constructor.
 */
using System.Diagnostics;
using System.IO;
using Serilog;
using Serilog.Configuration;
using Serilog.Core;
using Serilog.Events;
using Serilog.Formatting.Display;

namespace Common.sftp.connector
{
    /// <summary>
    /// Writes log events to the Windows event log under one source.
    /// </summary>
    public class EventLogSink : ILogEventSink
    {
        /// <summary>
        /// Every entry this sink writes goes under this one source, whatever the event's level or
        /// id.
        /// </summary>
        private readonly string fSource;
        private readonly MessageTemplateTextFormatter fFormatter;

        public EventLogSink(string aSource, string aLogName, bool aAutoCreateSource, string aOutputTemplate)
        {
            fSource = aSource;
            fFormatter = new MessageTemplateTextFormatter(aOutputTemplate);

            // A source that already exists is kept as it is, even if it belongs to a log other
            // than aLogName.
            if (aAutoCreateSource && !EventLog.SourceExists(aSource))
            {
                EventLog.CreateEventSource(aSource, aLogName);
            }
        }

        public void Emit(LogEvent aLogEvent)
        {
            // Each event gets its own writer, so text from one event never carries into the next
            // entry.
            var _Writer = new StringWriter();
            fFormatter.Format(aLogEvent, _Writer);

            // Debug and Verbose have no entry type of their own and fall to Information.
            var _EntryType = aLogEvent.Level switch
            {
                LogEventLevel.Error or LogEventLevel.Fatal => EventLogEntryType.Error,
                LogEventLevel.Warning => EventLogEntryType.Warning,
                _ => EventLogEntryType.Information
            };

            // Every Logs method attaches the EventID property; an event without one is written
            // with id 0.
            int _EventId = aLogEvent.Properties.TryGetValue("EventID", out LogEventPropertyValue _Value) && _Value is ScalarValue { Value: int _Id } ? _Id : 0;

            EventLog.WriteEntry(fSource, _Writer.ToString(), _EntryType, _EventId);
        }
    }

    public static class EventLogSinkExtensions
    {
        public static LoggerConfiguration CustomEventLog(this LoggerSinkConfiguration aSinkConfiguration, string source, string logName, bool autoCreateSource, string outputTemplate, LogEventLevel restrictedToMinimumLevel)
        {
            // Events below restrictedToMinimumLevel are filtered out by Serilog and never reach
            // Emit.
            return aSinkConfiguration.Sink(new EventLogSink(source, logName, autoCreateSource, outputTemplate), restrictedToMinimumLevel);
        }
    }
}
