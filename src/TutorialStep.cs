/// <summary>
/// Analytics tutorial steps: 1 is the first tap, 2 the first jump, 3 the first play.
/// </summary>
public enum TutorialStep
{
    PrimerPlay = 3
}
