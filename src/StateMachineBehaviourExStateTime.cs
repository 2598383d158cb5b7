/// <summary>
/// A state machine whose states are timed by their owner.
/// </summary>
public class StateMachineBehaviourExStateTime : StateMachineBehaviourEx
{
}
