/// <summary>
/// Two states, locked or unlocked; a default-initialized value holds Lock.
/// </summary>
public enum LockState { Lock, Unlock }
