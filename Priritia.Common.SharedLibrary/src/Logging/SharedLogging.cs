/*
 * Collects log entries in a queue so callers can record messages now and fetch them later as one
 * batch. EnqueueMessage wraps a level, message and optional exception in a SharedLog and queues
 * it. ReadMessages drains the queue into a list in arrival order, and Clear drops pending entries.
 * Every queue access takes a static lock, so all instances serialize on one lock even though each
 * has its own queue.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Priritia.Common.SharedLibrary.Logging
{
    public class SharedLogging : IDisposable
    {
        /// <summary>
        /// Used to lock the queue.
        /// </summary>
        private static readonly object Lock = new object();

        /// <summary>
        /// Contains the shared logs.
        /// </summary>
        private readonly Queue<ISharedLog> m_sharedLogs;

        /// <summary>
        /// Flag indicate if a dispose has been execute.
        /// </summary>
        private bool m_disposed;

        #region public methods
        /// <summary>
        /// Constructor
        /// </summary>
        public SharedLogging()
        {
            m_sharedLogs = new Queue<ISharedLog>();
        }

        public void Clear()
        {
            lock (Lock)
            {
                m_sharedLogs.Clear();
            }
        }

        /// <summary>
        /// Dequeues until the queue is empty, so each entry is returned once. A second call with
        /// nothing new queued returns an empty list, never null.
        /// </summary>
        public IList<ISharedLog> ReadMessages()
        {
            lock (Lock)
            {
                var logs = new List<ISharedLog>();
                while (m_sharedLogs.Any())
                {
                    logs.Add(m_sharedLogs.Dequeue());
                }
                return logs;
            }
        }

        public void EnqueueMessage(Level level, string message, Exception exception = null)
        {
            lock (Lock)
            {
                // Exception may be null, and the level and message are stored as given, without
                // any checks.
                m_sharedLogs.Enqueue(new SharedLog { LogLevel = level, Message = message, Exception = exception });
            }
        }

        #endregion

        #region Nested type

        public class SharedLog : ISharedLog
        {
            public Level LogLevel { get; set; }
            public string Message { get; set; }
            public Exception Exception { get; set; }
        }

        public interface ISharedLog
        {
            Level LogLevel { get; }

            string Message { get; }

            Exception Exception { get; }
        }

        /// <summary>
        /// The numbers do not follow severity: Error is 1 but Info is 3, so comparing these values
        /// does not rank importance.
        /// </summary>
        public enum Level
        {
            Debug = 0,
            Error = 1,
            Fatal = 2,
            Info = 3,
            Warn = 4
        }

        #endregion

        #region IDisposable
        /// <summary>
        /// Cleanup.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Performs a dispose of every backing field.
        /// </summary>
        /// <param name="disposing">If true, all internal managed resources can be released.</param>
        protected virtual void Dispose(bool disposing)
        {
            // A repeated Dispose call returns here, so the queue is cleared at most once.
            if (m_disposed)
            {
                return;
            }

            if (disposing)
            {
                lock (Lock)
                {
                    m_sharedLogs.Clear();
                }
            }

            m_disposed = true;
        }

        #endregion
    }
}
