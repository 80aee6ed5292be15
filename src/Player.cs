/// <summary>
/// The sides in a match, including allies, neutrals and two network players.
/// </summary>
public enum Player
{
    Human, Computer, HumanAlly, ComputerAlly, AgainstAll, Neutral, Network1, Network2, SecondComputer
}
