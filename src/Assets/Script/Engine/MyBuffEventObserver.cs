/*
 * Extends the packet-sending observer with combat HUD buff icons. Adds and removals send packets
 * through the base class and then update icons, while tag in and tag out only add or remove icons.
 * Icon changes happen only when the observed creature is the engine's player and a combat HUD
 * scene exists.
 */
using Assets.Script.UIComponent;
namespace Assets.Script.Engine {
  public class MyBuffEventObserver : UnderControlBuffEventObserver {
    public MyBuffEventObserver(CreatureScript creature) : base(creature) {}
    public override void AddBuff(BuffData buffData, int level, int currentGeneration, CreatureScript origin, int seedDamage) {
      base.AddBuff(buffData, level, currentGeneration, origin, seedDamage);
      AddBuffIcon(buffData, level);
    }
    public override void RemoveBuff(BuffData buffData) {
      base.RemoveBuff(buffData);
      RemoveBuffIcon(buffData);
    }
    public override void PrepareToTimeover(BuffData buffData) {
      base.PrepareToTimeover(buffData);
      // Puts the buff's icon into its end animation ahead of timeout, after the base call, and
      // only while a HUD scene is loaded.
      if(Engine.Instance.UIContainer.CombatHUDScene == null) return;
      Engine.Instance.UIContainer.CombatHUDScene.BuffIconStateChange(buffData.TypeID, BuffComponent.BuffIconAnimation.End);
    }
    public override void TagIn(BuffData buffData, int level) {
      AddBuffIcon(buffData, level);
    }
    public override void TagOut(BuffData buffData) {
      RemoveBuffIcon(buffData);
    }
    void AddBuffIcon(BuffData buffData, int level) {
      if(m_creature != Engine.Instance.Player) return;
      if(Engine.Instance.UIContainer.CombatHUDScene == null) return;
      // A level's override icon wins; an empty or null override falls back to the buff's default
      // icon.
      string url = buffData.GetLevelData(level).OverrideIconURL;
      if(string.IsNullOrEmpty(url)) url = buffData.IconURL;
      Engine.Instance.UIContainer.CombatHUDScene.AddBuffIcon(buffData.TypeID, url);
    }
    void RemoveBuffIcon(BuffData buffData) {
      if(m_creature != Engine.Instance.Player) return;
      if(Engine.Instance.UIContainer.CombatHUDScene == null) return;
      Engine.Instance.UIContainer.CombatHUDScene.RemoveBuffIcon(buffData.TypeID);
    }
  }
}
