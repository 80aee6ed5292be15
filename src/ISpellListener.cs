/// <summary>
/// Receives a spell's state transitions, a directly set state and its stage number.
/// </summary>
public interface ISpellListener
{
    void SpellStateChanged(SpellState oldState, SpellState newState);
    void SetSpellStage(int stage);
    void SetState(SpellState state);
}
