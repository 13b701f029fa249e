  /*
   * Turns panel types into sort indices spaced SortIndexInterval apart, based on each type's
   * position in an ordered type list.
   */
  using System;
  using System.Collections.Generic;

  namespace DORDALIX.UIFramework
  {
      public static class UIConfig
      {
          private static readonly List<Type> panelSortedTypes = new List<Type>();
          private const int SortIndexInterval = 100;

          public static int GetPanelSortIndex<T>() where T : UIPanel
          {
              // A type at list index 2 gives (2+1)*100 = 300, and a type not in the list gives
              // IndexOf -1, so (-1+1)*100 = 0.
              return (panelSortedTypes.IndexOf(typeof(T)) + 1) * SortIndexInterval;
          }

          public static int GetPanelSortIndex(Type type)
          {
              return (panelSortedTypes.IndexOf(type) + 1) * SortIndexInterval;
          }

          public static bool ExistRuntimePanel(Type panelType)
          {
              return panelSortedTypes.Contains(panelType);
          }
      }
  }
