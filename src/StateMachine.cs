/*
 * Runs a generic finite state machine for an owner object. Each Update executes the optional
 * global state first, then the current state, while LateUpdate and FixedUpdate reach only the
 * current state. ChangeState exits the old state, keeps it as previous and enters the new one.
 */
using UnityEngine;
using System;

public class StateMachine<entity_type>
{
    private entity_type owner;

    private State<entity_type> previousState;

    private State<entity_type> currentState;

    private State<entity_type> globalState;

    public StateMachine(entity_type owner) {
        this.owner = owner;
        this.previousState = null;
        this.currentState = null;
        this.globalState = null;
    }

    /// <summary>
    /// Enters the given state without exiting the one it replaces or updating previousState; the
    /// argument must not be null.
    /// </summary>
    public void SetCurrentState(State<entity_type> currentState) {
        this.currentState = currentState;
        this.currentState.Enter (owner);
    }

    public void SetPreviousState(State<entity_type> previousState) {
        this.previousState = previousState;
    }

    public void SetGlobalState(State<entity_type> globalState) {
        this.globalState = globalState;
        this.globalState.Enter (owner);
    }

    public void Update() {
        if (globalState != null) {
            globalState.Execute (owner);
        }
        if (currentState != null) {
            currentState.Execute (owner);
        }
    }

    public void LateUpdate() {
        if (currentState != null) {
            currentState.LateUpdate (owner);
        }
    }

    public void FixedUpdate() {
        if (currentState != null) {
            currentState.FixedUpdate (owner);
        }
    }

    /// <summary>
    /// A null target is ignored, so the machine stays in its current state.
    /// </summary>
    public void ChangeState(State<entity_type> newState) {
        if (newState == null) {
            return;
        }
        Debug.Log ("==== change state: " + newState);
        this.previousState = this.currentState;

        if (this.currentState != null) {
            this.currentState.Exit (owner);
        }
        this.currentState = newState;
        this.currentState.Enter (owner);
    }

    /// <summary>
    /// Calling this twice in a row swaps back and forth, because ChangeState stores the state being
    /// left as the new previous state.
    /// </summary>
    public void RevertToPreviousState() {
        this.ChangeState (previousState);
    }

    public bool HandleMessage(ref Telegram message) {
        Debug.Log ("=====handlemessage, msg=" + message.msg + "  state=" + 
                   (currentState != null ? currentState.ToString() : String.Empty));
        // Stops at the first state whose OnMessage reports handling; the global state only sees
        // messages the current state declines.
        if (currentState != null && currentState.OnMessage (owner, ref message)) {
            return true;
        }
        if (globalState != null && globalState.OnMessage (owner, ref message)) {
            return true;

        }
        return false;
    }

    public State<entity_type> GetPreviousState() {
        return this.previousState;
    }

    public State<entity_type> GetCurrentState() {
        return this.currentState;
    }

}
