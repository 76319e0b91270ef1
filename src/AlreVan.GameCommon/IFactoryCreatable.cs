/*
 * Defines a self-typed contract: T must implement this interface and have a parameterless
 * constructor. After construction it is set up through one of five Initialize overloads, and
 * CopyTo writes into another T.
 */
using System;

namespace AlreVan.GameCommon
{
    public interface IFactoryCreatable<T> : IDisposable
        where T : IFactoryCreatable<T>, new()
    {
        void Initialize();
        void Initialize(bool Setting);
        void Initialize(int Capacity);
        void Initialize(object A);
        void Initialize(object A, object B);
        void CopyTo(T Dest);
    }
}
