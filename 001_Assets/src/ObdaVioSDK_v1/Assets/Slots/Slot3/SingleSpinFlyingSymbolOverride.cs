/*
 * Lets spawned symbols stand in for the slot's own symbols until the next spin starts. Each
 * spawned object overrides its end cell and is recorded. At spin start, every override is reset to
 * null and the object destroyed. Complete is true only once every recorded symbol is Ready.
 */
using System.Collections.Generic;
using UnityEngine;
using TorvoNo;

namespace CallaZa
{
    [RequireComponent(typeof(SlotBehavior))]
    public class SingleSpinFlyingSymbolOverride : MonoBehaviour, SpinStartAction, SymbolSpawnedAction, DelayPostSpinAction, CompletableGameplayAction
    {
        [SerializeField]
        int SpinStartPriority;

        [SerializeField]
        int DelayPostSpinPriority;

        private class SpawnedSymbolPosition
        {
            public GameObject GameObject;
            public SpawnedSymbol Symbol;
            public WindowPosition Position;

            public SpawnedSymbolPosition(GameObject ss, WindowPosition endPos)
            {
                GameObject = ss;
                // GetComponent finds whichever component implements SpawnedSymbol.
                Symbol = ss.GetComponent<SpawnedSymbol>();
                Position = endPos;
            }
        }

        private void Awake()
        {
            Slot = GetComponent<SlotBehavior>();
        }

        SlotBehavior Slot;

        List<SpawnedSymbolPosition> SpawnedSymbols = new List<SpawnedSymbolPosition>();

        void SpinStartAction.OnSpinStart()
        {
            foreach (var pi in SpawnedSymbols)
            {
                Slot.OverrideSymbolForPosition(pi.Position.Col, pi.Position.Row, null);
                Destroy(pi.GameObject);
            }
            SpawnedSymbols.Clear();
        }

        System.Int32 SpinStartAction.Priority
        {
            get { return SpinStartPriority; }
        }

        void SymbolSpawnedAction.OnSymbolSpawned(GameObject symbol, WindowPosition startPos, WindowPosition endPos)
        {
            // The override takes effect at spawn, before the symbol's flight ends.
            Slot.OverrideSymbolForPosition(endPos.Col, endPos.Row, symbol);
            SpawnedSymbols.Add(new SpawnedSymbolPosition(symbol, endPos));
        }

        System.Int32 DelayPostSpinAction.Priority
        {
            get { return DelayPostSpinPriority; }
        }

        System.Boolean CompletableGameplayAction.Complete
        {
            // On an empty list, TrueForAll returns true.
            get { return SpawnedSymbols.TrueForAll(ss => ss.Symbol.Ready); }
        }
    }
}
