/*
 * Animates one reel by moving a camera over a column of symbols spaced one SymbolHeight apart.
 * Init lays out the symbols and centres the camera. Spin starts two coroutines: one scrolls the
 * camera and shifts its parent one symbol at a time, and one times the stop. Stop is reached from
 * that timer or from Slam; it jumps to the result index and lands, with an optional bounce. The
 * slot is told through MarkReelLanded and then MarkReelSpinComplete.
 */
using System;
using System.Collections;
using UnityEngine;

namespace CallaZa {
  public class ReelBehavior : MonoBehaviour {
    [SerializeField] private float SymbolsPerSecond;
    [SerializeField] private float MinimumSpinSeconds;
    [SerializeField] private float BounceHeight;
    [SerializeField] private float BounceSeconds;
    [SerializeField] private Transform ReelCamera;
    [SerializeField] private SlotBehavior Slot;
    [SerializeField] private int symbolHeight;
    [SerializeField] private AudioClip LandedSound;
    [SerializeField] private AudioClip SpinSound;
    [SerializeField] private SpinDir SpinDirection;

    private delegate bool MoveCompleted(float posY);

    private delegate void Reposition();

    private enum SpinDir {
      DOWN,
      UP
    }

    public int ReelIndex { get; private set; }
    public int SymbolHeight { get { return symbolHeight; } }
    public Transform Camera { get { return ReelCamera; } }
    public float BaseSymbolOffset { get { return CameraLocalYOffset; } }

    private AudioSource AudioSource;

    private int CurrentSymbolIndex;
    private int FinalSymbolIndex;
    private int MaxSymbolIndex;
    private float CameraLocalYOffset;
    private int SpinDirMultiplier;
    private float MoveCompleteThreshold;

    private IEnumerator SpinTimer = Coroutines.NoOp();
    private IEnumerator Spinner = Coroutines.NoOp();
    private IEnumerator Bouncer = Coroutines.NoOp();

    private bool Landing;
    /// <summary>
    /// Stays true from TimedSpin's start until SpinComplete, bounce included, and a following
    /// reel's timer waits on it.
    /// </summary>
    private bool Spinning;
    private bool Slammed;

    private ReelBehavior PreviousReel;
    private float AnticipationSeconds;
    private float AnticipationSpeedup;

    private MoveCompleted MoveComplete;
    private Reposition RepositionReelCameraParent;

    /// <summary>
    /// The sign, threshold and delegates are fixed here once, so changing SpinDirection later has
    /// no effect. Downward scrolling raises the camera's local Y to 0, and upward scrolling lowers
    /// it to -2 * SymbolHeight.
    /// </summary>
    private void Awake() {
      AudioSource = GetComponent<AudioSource>();

      switch(SpinDirection) {
        case SpinDir.DOWN:
          SpinDirMultiplier = 1;
          MoveCompleteThreshold = 0;
          MoveComplete = DownwardMoveComplete;
          RepositionReelCameraParent = RepositionReelCameraParentDownward;
          break;
        case SpinDir.UP:
          SpinDirMultiplier = -1;
          MoveCompleteThreshold = -2 * SymbolHeight;
          MoveComplete = UpwardMoveComplete;
          RepositionReelCameraParent = RepositionReelCameraParentUpward;
          break;
      }
    }

    /// <summary>
    /// Symbol i is placed at local Y = -i * SymbolHeight under the anchor. ShouldSpin is enabled
    /// here, and Spin is refused while it is false.
    /// </summary>
    public void Init(int reel, int startingSymbolIndex, int maxIndex) {
      GameObject[] symbols = Slot.SymbolsForReel(reel);

      bool keepWorldPosition = false;
      Transform anchor = ReelCamera.GetComponentInParent<SymbolAnchor>().transform;
      int symbolOffsetMultiplier = 0;
      Array.ForEach(symbols, s => {
        var t = s.transform;
        t.SetParent(anchor, keepWorldPosition);
        t.SetLocalPosX(0);
        t.SetLocalPosY(-SymbolHeight * symbolOffsetMultiplier++);
        t.localRotation = Quaternion.identity;
      });

      ReelIndex = reel;
      if (SpinSound != null) {
        AudioSource.loop = true;
        AudioSource.clip = SpinSound;
      }
      CurrentSymbolIndex = startingSymbolIndex;
      MaxSymbolIndex = maxIndex;
      ShouldSpin = true;
      int visibleSymbols = Slot.Slot.VisibleReelSymbols[reel];
      // With 3 visible symbols and SymbolHeight 100 the offset is (2 * -100) / 2 = -100, which
      // centres the window on the current symbol.
      CameraLocalYOffset = ((visibleSymbols - 1) * -SymbolHeight) / 2.0f;

      ReelCamera.localPosition = Vector3.zero;
      SetCameraForCurrentSymbol();
    }

    public bool ShouldSpin {
      get;
      set;
    }

    /// <summary>
    /// Returns false and does nothing while a spin is running or ShouldSpin is false.
    /// </summary>
    public bool Spin(TorvoNo.SpinResult sr, ReelBehavior previousReel) {
      if (!Spinning && ShouldSpin) {
        StopCoroutine(SpinTimer);
        StopCoroutine(Spinner);
        StopCoroutine(Bouncer);

        FinalSymbolIndex = sr.Stops[ReelIndex];
        // A stop of 0 becomes MaxSymbolIndex, matching the downward wrap, which turns an index of
        // 0 into MaxSymbolIndex.
        if (FinalSymbolIndex == 0) {
          FinalSymbolIndex = MaxSymbolIndex;
        }

        PreviousReel = previousReel;

        StartCoroutine(SpinTimer = TimedSpin());
        StartCoroutine(Spinner = Spin());

        if (SpinSound != null) {
          AudioSource.Play();
        }

        return true;
      }
      return false;
    }

    public void Anticipate(float anticipationSeconds, float anticipationSpeedup) {
      AnticipationSeconds = anticipationSeconds;
      AnticipationSpeedup = anticipationSpeedup;
    }

    /// <summary>
    /// The reel stops only after three waits in turn: MinimumSpinSeconds, then until the previous
    /// reel's Spinning clears, then any anticipation delay set meanwhile. The anticipation values
    /// are then cleared so they apply to one spin only.
    /// </summary>
    private IEnumerator TimedSpin() {
      Slammed = false;
      Spinning = true;
      Landing = false;

      yield return new WaitForSeconds(MinimumSpinSeconds);

      if (PreviousReel != null) {
        yield return new WaitWhile(() => { return PreviousReel.Spinning; });
      }

      if (AnticipationSeconds > 0) {
        yield return new WaitForSeconds(AnticipationSeconds);
      }

      AnticipationSeconds = 0;
      AnticipationSpeedup = 0;

      Stop();
    }

    /// <summary>
    /// The slot hears of the landing before any bounce, while SpinComplete waits for Bounce to end
    /// if a bounce runs.
    /// </summary>
    private void Landed() {
      AudioSource.Stop();
      Landing = true;
      AudioSource.PlayOneShot(LandedSound);

      if (BounceHeight > 0 && BounceSeconds > 0) {
        StartCoroutine(Bouncer = Bounce());

        Slot.MarkReelLanded(ReelIndex, Slammed);
      } else {
        Slot.MarkReelLanded(ReelIndex, Slammed);

        SpinComplete();
      }
    }

    public void Slam() {
      if (Spinning && !Landing) {
        Slammed = true;
        Stop();
      }
    }

    /// <summary>
    /// A timed stop and a slam both snap straight to FinalSymbolIndex and share the same landing
    /// path.
    /// </summary>
    private void Stop() {
      StopCoroutine(SpinTimer);
      StopCoroutine(Spinner);

      CurrentSymbolIndex = FinalSymbolIndex;
      SetCameraForCurrentSymbol();

      Landed();
    }

    private void SetCameraForCurrentSymbol() {
      ReelCamera.SetLocalPosY(CameraLocalYOffset);
      ReelCamera.parent.SetLocalPosY(CurrentSymbolIndex * -SymbolHeight);
    }

    /// <summary>
    /// The camera moves SymbolHeight * (SymbolsPerSecond + AnticipationSpeedup) per second, so 100
    /// * 10 * 0.016 = 16 units in one frame. An index of 0 or less is repositioned once before the
    /// first frame.
    /// </summary>
    private IEnumerator Spin() {
      if (CurrentSymbolIndex <= 0) {
        RepositionReelCameraParent();
      }

      while (true) {
        Vector3 pos = ReelCamera.localPosition;
        pos.y += SpinDirMultiplier * SymbolHeight * (SymbolsPerSecond + AnticipationSpeedup) * Time.smoothDeltaTime;

        // The view stays put across the wrap. Downward at index 5, parent -500 plus camera 0
        // becomes parent -400 plus camera -100, which is still -500.
        if (MoveComplete(pos.y)) {
          RepositionReelCameraParent();
          pos.y = -SymbolHeight;
        }

        ReelCamera.localPosition = pos;
        yield return null;
      }
    }

    private bool DownwardMoveComplete(float posY) {
      return posY >= MoveCompleteThreshold;
    }

    private bool UpwardMoveComplete(float posY) {
      return posY <= MoveCompleteThreshold;
    }

    private void RepositionReelCameraParentDownward() {
      Transform reelCameraParent = ReelCamera.parent;
      Vector3 pos = reelCameraParent.localPosition;
      // Downward indexes run from 1 to MaxSymbolIndex, and upward indexes from 0 to MaxSymbolIndex
      // - 1.
      if (--CurrentSymbolIndex <= 0) {
        CurrentSymbolIndex = MaxSymbolIndex;
      }
      pos.y = CurrentSymbolIndex * -SymbolHeight;
      reelCameraParent.localPosition = pos;
    }

    private void RepositionReelCameraParentUpward() {
      Transform reelCameraParent = ReelCamera.parent;
      Vector3 pos = reelCameraParent.localPosition;
      if (++CurrentSymbolIndex >= MaxSymbolIndex) {
        CurrentSymbolIndex = 0;
      }
      pos.y = CurrentSymbolIndex * -SymbolHeight;
      reelCameraParent.localPosition = pos;
    }

    /// <summary>
    /// This is a half sine over BounceSeconds that peaks at BounceHeight at the midpoint, since t =
    /// BounceSeconds / 2 gives sin(π/2) = 1. The last frame can overshoot, and SpinComplete then
    /// restores the exact offset.
    /// </summary>
    private IEnumerator Bounce() {
      float t = 0;
      double tscale = Math.PI / BounceSeconds;
      while (t < BounceSeconds) {
        t += Time.smoothDeltaTime;
        ReelCamera.SetLocalPosY((float)(CameraLocalYOffset +
                                SpinDirMultiplier * BounceHeight *
                                Math.Sin(t * tscale)));
        yield return null;
      }
      SpinComplete();
    }

    /// <summary>
    /// The flags are cleared before the slot is notified, so a Spin call made during that
    /// notification is accepted.
    /// </summary>
    private void SpinComplete() {
      ReelCamera.SetLocalPosY(CameraLocalYOffset);

      Spinning = false;
      Landing = false;
      Slot.MarkReelSpinComplete(ReelIndex, Slammed);
    }
  }
}
