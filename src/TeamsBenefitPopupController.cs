/*
 * Closes a benefit popup when its accept button is pressed. The click subscription is disposed and
 * the popup's GameObject is destroyed.
 */
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class TeamsBenefitPopupController : MonoBehaviour
{
    public CompositeDisposable disposables;
    public Button AcceptButton;

    void Awake()
    {
        disposables = new CompositeDisposable(
            AcceptButton.OnClickAsObservable()
                .Subscribe(_ => Destroy()));
    }

    private void Destroy()
    {
        if (!disposables.IsDisposed)
        {
            disposables.Dispose();
        }

        // The argument makes this call resolve to Unity's Object.Destroy, not the parameterless
        // method it is called from.
        Destroy(gameObject);
    }
}
