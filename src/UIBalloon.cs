/*
 * Keeps a balloon's movement type as UI data.
 */
using ui.framework;
using UnityEngine;

public class UIBalloon : UIDataBase
{
    private BalloonMoveType m_MoveType;
    public BalloonMoveType MoveType {
        get { return m_MoveType; }
        set { m_MoveType = value; }
    }

    /// <summary>
    /// Reset puts the movement type back to BOUNCE.
    /// </summary>
    public override void Reset()
    {
        m_MoveType = BalloonMoveType.BOUNCE;
      
    }


}
