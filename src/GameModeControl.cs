/*
 * Holds a player CharacterController reference and empty event scaffolding; Start, event1 and the
 * nested classes' methods do nothing, and AbstEvent.IsEnd returns true.
 */
using UnityEngine;


public class GameModeControl : MonoBehaviour
{

    public CharacterController playerController;


    
    void Start()
    {
    }

    void event1()
    {

    }

    class AbstEvent
    {

        void Start()
        {
        }

        void Update()
        {
        }

        bool IsEnd()
        {
            return true;
        }
    }
    class Event1
    {
        public HitTrigger hitTrigger;
        private bool started;

        void Update()
        {
        }
    }
}
