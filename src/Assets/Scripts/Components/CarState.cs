/// <summary>
/// The seven states a car can be in, held as one enum.
/// </summary>
public enum CarState { stop, standby, run, booster, fever, destroy, entrance }
