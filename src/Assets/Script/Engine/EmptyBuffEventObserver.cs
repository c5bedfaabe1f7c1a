/*
 * Implements every buff event callback as an empty method, so adds, removals, timeouts and tag
 * changes have no effect.
 */
namespace Assets.Script.Engine {
  public class EmptyBuffEventObserver : IBuffEventObserver {
    public EmptyBuffEventObserver() { }
    public void AddBuff(BuffData buffData, int level, int currentGeneration, CreatureScript origin, int seedDamage) { }
    public void RemoveBuff(BuffData buffData) { }
    public void PrepareToTimeover(BuffData buffData) { }
    public void TagIn(BuffData buffData, int level) { }
    public void TagOut(BuffData buffData) { }
  }
}
