// car ids that ReadyWindow treats apart: KEA is the luxury package car
public enum CAR_ID { KEA = 10306, MURAC = 10405 }
