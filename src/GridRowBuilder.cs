using System.Windows;
using System.Windows.Controls;

public sealed class GridRowBuilder
{
    private readonly Grid grid;

    public GridRowBuilder(Grid grid)
    {
        this.grid = grid;
    }

    public void AddRow(UIElement[] uiElements)
    {
        AddRow(new GridLength(), uiElements);
    }

    public void AddRow(GridLength gridLength,
        UIElement[] uiElements)
    {
        //Create a row for the next line and add to the tabs grid as a new row
        int tabsGridRowCount = grid.RowDefinitions.Count;
        //Define the height of the row
        RowDefinition thisRow = new RowDefinition {Height = gridLength};
        //Add new row to the tabs grid
        grid.RowDefinitions.Add(thisRow);

        int tabsGridColumnCount = grid.ColumnDefinitions.Count;
        // now add the new controls to the new row
        for (int i = 0; i < System.Math.Min(uiElements.Length, tabsGridColumnCount); i++)
        {
            Grid.SetColumn(uiElements[i], i);
            Grid.SetRow(uiElements[i], tabsGridRowCount);
            // Let the last ui element span the remaining Grid columns
            if (i == uiElements.Length - 1 && uiElements.Length < tabsGridColumnCount)
                Grid.SetColumnSpan(uiElements[i],
                    tabsGridColumnCount - i);

            grid.Children.Add(uiElements[i]);
        }
    }
}
