/// <summary>
/// Car is zero and the default, Train is one and Wagon is two.
/// </summary>
public enum VehicleType
{
    Car,
    Train,
    Wagon
}
