/*
 * Error-shaped printer response: a code, a message, a success flag and a list of ErrorCode
 * entries. Each entry has the same three scalar fields and reports one failure. Both classes keep
 * lower-case private fields behind PascalCase properties, so the properties, not the fields,
 * define the JSON names.
 */
using System.Collections.Generic;
using Fenrorex.Mobile.Common.Mvvm.ViewModels;

namespace Fenrorex.Mobile.Common.Services.Models.Printer
{
    public class PrinterErrorResponse : Observable, IBaseResponse
    {
        private int code;

        private string errorMessage;

        private List<ErrorCode> errors;

        private bool success;

        public int Code
        {
            get { return code; }
            set { SetProperty(ref code, value); }
        }

        public string ErrorMessage
        {
            get { return errorMessage; }
            set { SetProperty(ref errorMessage, value); }
        }

        /// <summary>
        /// Stays null unless the response supplies a list.
        /// </summary>
        public List<ErrorCode> Errors
        {
            get { return errors; }
            set { SetProperty(ref errors, value); }
        }

        public bool Success
        {
            get { return success; }
            set { SetProperty(ref success, value); }
        }
    }

    /// <summary>
    /// Single error entry with the same code, message and success fields as the outer response, but
    /// with no nested list.
    /// </summary>
    public class ErrorCode : Observable
    {
        private int code;

        private string errorMessage;

        private bool success;

        public int Code
        {
            get { return code; }
            set { SetProperty(ref code, value); }
        }

        public string ErrorMessage
        {
            get { return errorMessage; }
            set { SetProperty(ref errorMessage, value); }
        }

        public bool Success
        {
            get { return success; }
            set { SetProperty(ref success, value); }
        }
    }
}
