using System;
using System.Diagnostics;

namespace ZaldaNo
{
    public sealed partial class QuaveNiaManager
    {
        /// <summary>Reports an error of a watch loop, which then goes on watching.</summary>
        void ReportException(Exception exception)
        {
            Debug.WriteLine(exception);
        }
    }
}
