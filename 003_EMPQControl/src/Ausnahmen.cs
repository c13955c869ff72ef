/*
 * Defines two exception types deriving from ApplicationException, each with the usual empty,
 * message and message-plus-inner constructors, which pass their arguments straight to the base
 * class and add no state of their own.
 */
using System;

namespace EMPQ_Control
{
    public class AnalysisFileReadException : ApplicationException
    {
        public AnalysisFileReadException()
            : base()
        {
        }
        public AnalysisFileReadException(string message)
            : base(message)
        {
        }
        /// <summary>
        /// The given exception is kept as InnerException, so a catcher can still reach the
        /// underlying failure.
        /// </summary>
        public AnalysisFileReadException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
    public class NotAnalysedException : ApplicationException
    {
        public NotAnalysedException()
            : base()
        {
        }
        public NotAnalysedException(string message)
            : base(message)
        {
        }
        /// <summary>
        /// Chains the inner exception the same way.
        /// </summary>
        public NotAnalysedException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
