/*
 * Sign-in button visuals. While enabled, it mirrors the SocialServices authentication state by
 * playing the matching animator state, and it forwards login and logout requests to the service.
 */
using VelraVel.Common.Runtime.Utils;
using UnityEngine;

public class SocialAuthenticationButtonVisuals : MonoBehaviour
{
    [SerializeField]
    private Animator _animator = null;

    private SocialServices _socialServices;

    [SerializeField]
    private string _authenticatedStateName = "Authenticated";
    [SerializeField]
    private string _authenticationPendingStateName = "Pending";
    [SerializeField]
    private string _unauthenticatedStateName = "Not Authenticated";

    private void OnEnable()
    {
        _socialServices = SocialServices.Instance;
        _socialServices.OnAuthenticationStateChanged += SocialServicesOnAuthenticationStateChanged;
        
        // Called once directly so the button shows the current state without waiting for the next
        // change.
        SocialServicesOnAuthenticationStateChanged();
    }

    private void OnDisable()
    {
        if (_socialServices != null)
        {
            _socialServices.OnAuthenticationStateChanged -= SocialServicesOnAuthenticationStateChanged;
        }
    }

    public void PromptUserLogin()
    {
        // The service is cached only in OnEnable, so these calls do nothing before the component
        // is first enabled.
        if (_socialServices != null)
        {
            _socialServices.PromptUserLogin();
        }
    }

    public void LogUserOut()
    {
        if (_socialServices != null)
        {
            _socialServices.LogUserOut();
        }
    }

    private void SocialServicesOnAuthenticationStateChanged()
    {
        if (_animator == null || _socialServices == null)
        {
            return;
        }

        // Each of the three states plays its own named animator state; the names are editable in
        // the inspector.
        switch (_socialServices.UserAuthenticationState)
        {
            case SocialServices.AuthenticationState.Authenticated:
                _animator.Play(_authenticatedStateName);
                break;
            case SocialServices.AuthenticationState.AuthenticationPending:
                _animator.Play(_authenticationPendingStateName);
                break;
            case SocialServices.AuthenticationState.NotAuthenticated:
                _animator.Play(_unauthenticatedStateName);
                break;
        }
    }
}
