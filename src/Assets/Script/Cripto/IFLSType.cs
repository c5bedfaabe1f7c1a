/*
 * Disposable contract with a settable key, a hash, an alive flag, a safety check and a KeyNew
 * call.
 */
using System;

namespace Assets.Script.Cripto
{
    public interface IFLSType : IDisposable
    {
        int RegKey { get; set; }
        int Hash { get; }
        bool Alive { get; }
        bool HackSafe();
        void KeyNew(uint key_);
    }
}
