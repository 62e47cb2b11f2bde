using System;
using UnityEngine;

namespace CallaZa {
    ///<summary>
    ///    A BalanceStore will serve as the middle man between any component that request balance information, and
    ///    the actual means of storing / altering a persistent balance.
    ///</summary>
    public class BalanceStore : MonoBehaviour {
        [SerializeField] private bool Persistent;       // Determines if the balance store is in-memory or persistent

        private static IBalanceStore instance = null;

        ///<summary>A singleton instance of the Balance store.</summary>
        public static IBalanceStore Instance { get { return instance; } }

	    private void Awake () {
            instance = CreateInstance();
	    }

        private IBalanceStore CreateInstance() {
            if ( Persistent ) 
                return new PersistentBalanceStore();
            else
                return new InMemoryBalanceStore( 1000000 );
        }
    }

    ///<summary>Simple class for storing balance data in-memory.</summary>
    class InMemoryBalanceStore : IBalanceStore {
        private long balance;           // Balance to keep track of

        public long Balance { get { return balance; } }
        public InMemoryBalanceStore( int initial ) {
            balance = initial;
        }

        public void Alter( int amount ) {
            this.balance += amount;

            if ( OnAlter != null ) 
                OnAlter((long)amount);
        }

        private event Action<long> OnAlter;
        event Action<long> IBalanceStore.OnAlter {
            add { OnAlter += value; }
            remove { OnAlter -= value; }
        }
    }

    ///<summary>Balance store implementation for reading and altering persistent balance.</summary>
    class PersistentBalanceStore : IBalanceStore {
        public long Balance { get { return BackendFactory.GetBackendInstance().GetCurrentBalance(); } }

        public void Alter( int amount ) {
            if ( amount > 0 )
                BackendFactory.GetBackendInstance().AddBalance( amount, null );
            else
                BackendFactory.GetBackendInstance().SubtractBalance( Mathf.Abs( amount ) );

            if ( OnAlter != null ) 
                OnAlter((long)amount);
        }

        private event Action<long> OnAlter;
        event Action<long> IBalanceStore.OnAlter {
            add { OnAlter += value; }
            remove { OnAlter -= value; }
        }
    }
}
