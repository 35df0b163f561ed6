/*
 * Describes an exception as message, stack trace, time and employee id, and nests another
 * ErrorModel as its InnerError.
 */
using System;

namespace Shared_Logik.Models
{
    public class ErrorModel
    {
        public string Message { get; set; }

        public string StackTrace { get; set; }

        public DateTime Timestamp { get; set; }

        public int EmployeeId { get; set; }

        public ErrorModel InnerError { get; set; }
    }
}
