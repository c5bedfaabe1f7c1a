/*
 * Declares a command skill manager whose button is enabled for a skill and a time, then launched,
 * updated and disabled.
 */
using UnityEngine;
using ServerLibrary;

namespace Assets.Script.Engine
{
    public interface ICommandSkillManager 
    {
        bool ButtonEnabled { get; }
        void SetEnable(int skillID, float buttonEnableTime);
        bool Launch();
        void Update();
        void SetDisable();
        float SkillRange { get; }
        bool AlwaysNormalCommandSkillUsable { get; set; }
        bool AlwaysGuardCommandSkillUsable { get; set; }
    }
}
