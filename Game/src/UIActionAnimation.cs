/*
 * Drives a directional sprite animation on top of UIAnimation. Each Play method picks a state and
 * falls back to STAND when the sprites for that state are missing. All of them end in PlayAction,
 * which stores state and direction, builds the sprite prefix from AnimationConfig tables, sets
 * framerate and loop, restarts at frame zero and rebuilds the sprite list. One-shot attacks and
 * casts install an onFinished callback that returns to READY or STAND.
 */
using UnityEngine;

public class UIActionAnimation : UIAnimation {

	/// <summary>
	/// Values index AnimationConfig's STATE_* arrays, so their order must match those tables; NULL
	/// means keep the current state.
	/// </summary>
	public enum State {
		STAND,
		MOVE,
		ATTACK,
		ATTACK2,
		READY,
		CAST,
		BEHIT,
		NULL
	}

	/// <summary>
	/// Values index AnimationConfig.DIRE_STR in this order; NULL means keep the current direction.
	/// </summary>
	public enum Dire {
		UP,
		DOWN,
		LEFT,
		RIGHT,
		LEFTUP,
		LEFTDOWN,
		RIGHTUP,
		RIGHTDOWN,
		NULL
	}

	[HideInInspector]
	public State state = State.STAND;

	[HideInInspector]
	public int arms = 90;

	[HideInInspector]
	public Dire dire = Dire.RIGHTUP;

	/// <summary>
	/// With isRandom and both attack sprite sets present, Random.value above 0.5 picks ATTACK2, so
	/// each variant plays about half the time. With no attack sprites it stands and returns early,
	/// leaving onFinished untouched.
	/// </summary>
	public void PlayAttackAction(Dire dire = Dire.NULL, State finishState = State.STAND, bool isRandom = false) {
		if (isRandom && HaveSprite("attack_") && HaveSprite("attack2_")) {
			PlayAction((Random.value > 0.5f ? State.ATTACK2 : State.ATTACK), dire);
		} else if (HaveSprite("attack_")) {
			PlayAction(State.ATTACK, dire);
		} else {
			PlayStandAction(dire);
            return;
		}
		// The callback replaces any earlier onFinished rather than adding to it. READY is used
		// only when ready sprites exist; otherwise the attack ends in STAND.
		if (finishState == State.READY && HaveSprite("ready_")) {
			onFinished = delegate {
                PlayReadyAction();
			};
		} else {
			onFinished = delegate {
				PlayStandAction();
			};
		}
    }

	/// <summary>
	/// CAST plays without any sprite check, then ends in READY by default, or in STAND when no
	/// ready sprites exist.
	/// </summary>
	public void PlayCastAction(Dire dire = Dire.NULL, State finishState = State.READY) {
		PlayAction(State.CAST, dire);
		if (finishState == State.READY && HaveSprite("ready_")) {
			onFinished = delegate {
				PlayReadyAction();
			};
		} else {
			onFinished = delegate {
				PlayStandAction();
			};
		}
	}

	public void PlayReadyAction(Dire dire = Dire.NULL) {
		// These guards keep a running READY animation from restarting at frame zero. With no
		// direction given, any READY state counts; with a direction, only the same one does. MOVE,
		// STAND and BEHIT below use the same guard.
		if (dire == Dire.NULL && state == State.READY) {
			return;
		}
		if (dire != Dire.NULL && this.dire == dire && state == State.READY) {
			return;
		}

		if (HaveSprite("ready_")) {
			PlayAction(State.READY, dire);
		} else {
			PlayStandAction(dire);
		}
	}

	public void PlayMoveAction(Dire dire = Dire.NULL) {
		if (dire == Dire.NULL && state == State.MOVE) {
			return;
		}
		if (dire != Dire.NULL && this.dire == dire && state == State.MOVE) {
			return;
		}

		if (HaveSprite("move_")) {
			PlayAction(State.MOVE, dire);
		} else {
			PlayStandAction(dire);
		}
	}

	public void PlayStandAction(Dire dire = Dire.NULL) {
		if (dire == Dire.NULL && state == State.STAND) {
			return;
		}
		if (dire != Dire.NULL && this.dire == dire && state == State.STAND) {
			return;
		}

		PlayAction(State.STAND, dire);
	}

	public void PlayBehitAction(Dire dire = Dire.NULL) {
		if (dire == Dire.NULL && state == State.BEHIT) {
			return;
		}
		if (dire != Dire.NULL && this.dire == dire && state == State.BEHIT) {
			return;
		}

		// The hit state is chosen by whether sprites with the kicked_ prefix exist.
		if (HaveSprite("kicked_")) {
			PlayAction(State.BEHIT, dire);
		} else {
			PlayStandAction(dire);
		}
	}

	/// <summary>
	/// State is set first so the loop flag is looked up for the resulting state; passing State.NULL
	/// keeps the current state and its loop setting.
	/// </summary>
	public void PlayAction(State state, Dire dire, float timeScale = 1f) {
		if (state != State.NULL) {
			this.state = state;
		}
		PlayAction(state, dire, AnimationConfig.STATE_LOOP[(int)this.state], timeScale);
    }

    public void PlayAction(State state, Dire dire, bool loop, float timeScale=1f) {
		// A call with both values NULL changes nothing and does not restart the animation.
		if (state == State.NULL && dire == Dire.NULL) {
			return;
		}
		if (state != State.NULL) {
			this.state = state;
		}
		if (dire != Dire.NULL) {
			this.dire = dire;
		}

		// For example, RIGHTUP with MOVE joins DIRE_STR[6] and STATE_STR[1]. ChangeFramerate reads
		// this prefix, so it must be built first.
		prefix = AnimationConfig.DIRE_STR[(int)this.dire] + AnimationConfig.STATE_STR[(int)this.state];
		ChangeFramerate(timeScale);
        this.loop = loop;
        isPlay = true;
		// Playback restarts from the first frame before the list is rebuilt, so the new prefix
		// plays from its beginning.
		mIndex = 0;

		RebuildSpriteList();
	}

	/// <summary>
	/// 根据不同的动作类型和动作状态，对framerate进行调整
	/// </summary>
	/// <param name="timeScale">加速度</param>
    public void ChangeFramerate(float timeScale)
    {
        // Every branch computes framerate = floor(STATE_RATE[state] * timeScale), so a rate of 12
        // gives 18 at timeScale 1.5 and 3 at 0.3. A prefix containing none of these names keeps
        // the previous framerate.
        if (prefix.IndexOf("stand_") > -1)
        {
			framerate = Mathf.FloorToInt(AnimationConfig.STATE_RATE[(int)state] * timeScale);
        }
        else if (prefix.IndexOf("move_") > -1)
        {
            framerate = Mathf.FloorToInt(AnimationConfig.STATE_RATE[(int)state] * timeScale);
        }
        else if (prefix.IndexOf("attack_") > -1)
        {
            framerate = Mathf.FloorToInt(AnimationConfig.STATE_RATE[(int)state] * timeScale);
        }
        else if (prefix.IndexOf("attack2_") > -1)
        {
            framerate = Mathf.FloorToInt(AnimationConfig.STATE_RATE[(int)state] * timeScale);
        }
        else if (prefix.IndexOf("ready_") > -1)
        {
            framerate = Mathf.FloorToInt(AnimationConfig.STATE_RATE[(int)state] * timeScale);
        }
        else if (prefix.IndexOf("cast_") > -1)
        {
            framerate = Mathf.FloorToInt(AnimationConfig.STATE_RATE[(int)state] * timeScale);
        }
        else if (prefix.IndexOf("kicked_") > -1)
        {
            framerate = Mathf.FloorToInt(AnimationConfig.STATE_RATE[(int)state] * timeScale);
        }
    }


    /// <summary>
    /// Works like PlayAttackAction but forces looping and sets no onFinished, so the attack repeats
    /// until another Play call replaces it.
    /// </summary>
    public void PlayAttackLoop(Dire dire = Dire.NULL, bool isRandom = false)
    {
        if (isRandom && HaveSprite("attack_") && HaveSprite("attack2_")) {
            PlayAction((Random.value > 0.5f ? State.ATTACK2 : State.ATTACK), dire, true);
        }
        else if (HaveSprite("attack_")) {
            PlayAction(State.ATTACK, dire, true);
        }
        else {
            PlayStandAction(dire);
        }
    }
}
