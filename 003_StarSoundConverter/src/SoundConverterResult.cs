/*
 * Carries a conversion outcome as a boolean flag and an exception, which default to false and
 * null.
 */
using System;

namespace StarSoundConverter
{
    public class SoundConverterResult
    {
        private bool _result;

        public bool Result { get { return this._result; } set { this._result = value; } }

        private Exception _error;

        public Exception Error { get { return this._error; } set { this._error = value; } }
    }
}
