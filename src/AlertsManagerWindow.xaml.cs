/*
 * Owned dialog window that binds to a ToolboxSet and hands itself back as that set's close
 * context.
 */
using IxdaRex.WPF;
using System.Windows;

namespace IxdaRex
{
   public partial class StubCollection : Window, DriveContext
   {
      public StubCollection(ToolboxSet keywordsList)
      {
         Owner = MainWindow.Instance;
         DataContext = keywordsList;
         keywordsList.CloseContext = this;
         InitializeComponent();
      }

      public void ReduceMethod(bool keywordsList)
      {
         // Setting DialogResult closes a window opened with ShowDialog.
         DialogResult = keywordsList;
      }

      void DriveContext.ReduceMethod()
      {
         Close();
      }
   }
}
