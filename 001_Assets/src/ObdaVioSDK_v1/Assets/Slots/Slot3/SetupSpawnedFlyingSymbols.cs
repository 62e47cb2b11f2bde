/*
 * Places each spawned symbol at the position object for its start cell, aims it at the object for
 * its end cell and starts its flight. The spawned object must carry ScalingAnimatedFlyingSymbol.
 * Complete always reports true.
 */
using UnityEngine;
using TorvoNo;

namespace CallaZa
{
    [RequireComponent(typeof(SlotBehavior))]
    public class SetupSpawnedFlyingSymbols : MonoBehaviour, SymbolSpawnedAction, CompletableGameplayAction
    {
        [SerializeField]
        private FlyingSymbolPositions FlyingSymbolPositions;

        private SlotBehavior Slot;

        private void Awake()
        {
            Slot = GetComponent<SlotBehavior>();
        }

        void SymbolSpawnedAction.OnSymbolSpawned(GameObject symbol, WindowPosition startPos, WindowPosition endPos)
        {
            symbol.transform.position = FlyingSymbolPositions.GetPositionObject(startPos).transform.position;
            var ss = symbol.GetComponent<ScalingAnimatedFlyingSymbol>();
            ss.Destination = FlyingSymbolPositions.GetPositionObject(endPos).transform;
            ss.SpawnInfo(Slot, startPos, endPos);
            ss.Fly();
        }

        System.Boolean CompletableGameplayAction.Complete { get { return true; } }
    }
}
