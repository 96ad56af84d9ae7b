/*
 * Observable state for the main menu: the current page's entries, the page number and the
 * visibility of the page buttons.
 */
using System.Collections.Generic;
using Core;
using Game.Managers.TMI;

namespace UI.Hud.TMI
{
    public sealed class MainMenuModel : Observable
    {
        public List<DataManager.Member> Items;

        public int CurrentPage;

        public bool IsBtnPrevPageActive;
        public bool IsBtnNextPageActive = true;

        public MainMenuModel() => Items = new List<DataManager.Member>();
    }
}
