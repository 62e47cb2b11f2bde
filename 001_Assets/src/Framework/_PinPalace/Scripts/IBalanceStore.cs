using System;

namespace CallaZa {
	///<summary>The player's balance, however it is stored.</summary>
	public interface IBalanceStore {
		long Balance { get; }
		void Alter(int amount);
		event Action<long> OnAlter;
	}
}
