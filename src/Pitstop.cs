/// <summary>
/// The tasks of a pit stop. The order matches the codes GameManager.GameLoose is given:
/// 0 fuel, 1 tires, 2 windshield, 3 radiator.
/// </summary>
public enum Pitstop
{
    Fuel,
    Tires,
    Windshield,
    Radiator
}
