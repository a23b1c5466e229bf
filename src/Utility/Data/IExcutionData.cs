/*
 * Execution unit whose runAction returns an IEnumerator for coroutine use. It exposes a read-only
 * busy flag and a settable progress value.
 */
using System.Collections;
using UnityEngine.Events;

namespace Utility.Data
{
  public interface IExcutionData
  {
    bool _bInOperation { get; }

    float _fProgress { get; set; }

    IEnumerator runAction();

    void stopWorking();

    void init();

    void setUnityActionProgress(UnityAction unityactionProgress);

    void setLoadingProgress();
  }
}
