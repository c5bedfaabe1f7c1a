/*
 * Declares a village HUD scene state with start, update and end calls and a next state.
 */
namespace Assets.Script.Engine {
    public interface InnerState {
        void Start (VillageHUDScene owner);

        void End (VillageHUDScene owner);

        bool Update (VillageHUDScene owner);

        InnerState GetNextState ();
    }    
}
