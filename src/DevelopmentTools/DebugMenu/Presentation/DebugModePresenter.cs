/*
 * Shows the debug menu only in RC or dev client builds. It lazily fetches the DebugCanvas and
 * hands its menu the project address, a way back to the landing screen and a getter for the
 * current user id.
 */
using Garvotor.Fenix.Authentication.Presentation;
using Garvotor.Fenix.Loader.UnityDelivery;
using Garvotor.Fenix.Shared.Core;
using Garvotor.Fenix.Shared.Core.Factories;
using Garvotor.Fenix.Shared.Core.Service;
using Functional.Maybe;
using System;


namespace Garvotor.Fenix.DevelopmentTools.DebugMenu.Presentation{

    public class DebugModePresenter{

        private readonly LazyInit<DebugCanvas> debugModeView;
        private const string GITLAB_PROJECT_ADDRESS = "https://gitlab.example/fenix/client";
        private readonly LandingPresenter landingPresenter;
        private readonly Action hideAllPresenters;

        public DebugModePresenter(LazyInit<DebugCanvas> debugModeView, LandingPresenter landingPresenter, Action hideAllPresenters){
            this.debugModeView = debugModeView;
            this.landingPresenter = landingPresenter;
            this.hideAllPresenters = hideAllPresenters;
        }
        
        public void Present(){
            if (!ShoudEnable()) return;

            debugModeView.Get(view => {
                view.DebugMenu.Setup(GITLAB_PROJECT_ADDRESS, NavigateToLanding(), CurrentUserId());
            });
        }
        
        static bool ShoudEnable(){
            return ClientEnviroment.IsRC() || ClientEnviroment.IsDev();
        }
        
        /// <summary>
        /// Returns the GetId method itself rather than its result, so the id is read each time the
        /// menu invokes it, not once at setup.
        /// </summary>
        static Func<Maybe<long>> CurrentUserId(){
            return InfrastructureFactory.PlayerDetails().GetId;
        }
        
        Action NavigateToLanding(){
            return () =>{
                // Other presenters are hidden first so the landing screen is the only one left
                // visible.
                hideAllPresenters();
                landingPresenter.Present();
            };
        }
    }
}
