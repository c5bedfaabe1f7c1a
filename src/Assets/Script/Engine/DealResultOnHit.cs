/*
 * Holds a defeat type and a groggy type as a pair that only the constructor sets.
 */
using UnityEngine;

namespace Assets.Script.Engine
{
  public class DealResultOnHit
  {
    public DealResultOnHit(DefeatType defeatType, GroggyType groggyType)
    {
      this.DefeatType = defeatType;
      this.GroggyType = groggyType;
    }

    public DefeatType DefeatType { get; private set; }
    public GroggyType GroggyType { get; private set; }
  }
}
