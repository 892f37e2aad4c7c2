/*
 * Lets the tree-view add-in fill menus and handle clicks through replaceable logic.
 */
using OSIsoft.AF;
using OSIsoft.AF.UI;

namespace OSIsoft.AN.Client
{
    internal interface IAnalysisTreeViewAddInLogic
    {
        void AddMenuItems(AFMenu menu);

        void ExecuteMenuCommand(AFMenu menu, MenuItemClickedEventArgs menuItemClickedArgs, IPlugInNavigation navigation);
    }
}
