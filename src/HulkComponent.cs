/// <summary>
/// Runs base character init, then calls SpecialHabilitiesManager.PlayWithoutPower.
/// </summary>
public class HulkComponent : ControlledHabilitie {
  public override void OnInitCharacter() {
    base.OnInitCharacter();
    SpecialHabilitiesManager.instance.PlayWithoutPower();
  }
}
