/*
 * Interface with a single parameterless OnForgeMenuClick handler.
 */
using UnityEngine;

public interface ForgeLinker
{
    void OnForgeMenuClick();
}
