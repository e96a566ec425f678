/*
 * Base page that binds itself to a view model and drives its lifecycle: each appearance
 * initialises the view model and then runs the page's extra steps, and each disappearance
 * deinitialises it.
 */
using Microsoft.Maui.Controls;
using System;

using LormeDor.ViewModels;
using System.Threading.Tasks;
using IxdeDor.Core.Models;


namespace LormeDor.Views
{
    public class BasePage : ContentPage
    {
        protected readonly BaseViewModel ViewModel;

        public BasePage(BaseViewModel viewModel)
        {
            ViewModel = viewModel;
            BindingContext = viewModel;
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Awaited first, so AdditionalActions in derived pages runs after initialisation.
            await ViewModel.OnInitializeViewModel();

            await AdditionalActions();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            ViewModel.OnDeinitializeViewModel();
        }

        /// <summary>
        /// Override to add work after initialisation; by default it does nothing.
        /// </summary>
        protected virtual Task AdditionalActions()
        {
            return Task.CompletedTask;
        }
    }
}
