/*
 * Spawns a pedestrian at a random start node, walks it to a random end node, and removes it
 * through the character manager once it arrives.
 */
using UnityEngine;

public class PedestrianBrainState_WalkPastAgency : PedestrianBrainState
{
    public PedestrianBrainState_WalkPastAgency(string name, BrainController brainController)
        : base(name, brainController)
    {
    }

    public override void Enter(object param1, object param2)
    {
        PathNode startNode = m_pedestrian.Path.GetRandomSpawnStartNode();
        PathNode endNode = m_pedestrian.Path.GetRandomSpawnEndNode();
        // The position is set before MoveTo so the walk begins from the spawn node.
        m_pedestrian.transform.position = startNode.Position;
        m_pedestrian.MoveTo(endNode.Position);
    }

    public override void Exit()
    {
    }

    public override void Update()
    {
        if (m_character.ArrivedAtMoveToLocation())
        {
            // Removal ends this state's work, so return skips any later logic.
            CharacterManager.Instance.RemoveCharacter(m_character);
            return;
        }
    }
}
