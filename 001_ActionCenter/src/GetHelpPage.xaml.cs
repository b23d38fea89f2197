/*
 * Help page whose support, purchase and FAQ buttons open web pages with the system shell, ignoring
 * any launch error, and whose extend-trial button raises ExtendTrialClick so the hosting code can
 * respond.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;

namespace ActionCenter
{
  public partial class GetHelpPage : Page
  {
    #region Methods
    public GetHelpPage()
    {
      this.InitializeComponent();
    }

    private void buttonSupport_Click( object sender, RoutedEventArgs e )
    {
      try
      {
        Process.Start( "http://www.sdk-vendor.example/support/sdk.htm" );
      }
      catch
      {
      }
    }

    private void buttonPurchase_Click( object sender, RoutedEventArgs e )
    {
      try
      {
        Process.Start( "http://www.sdk-vendor.example/purchase/sdk/sdk_form.asp" );
      }
      catch
      {
      }
    }

    /// <summary>
    /// Raises ExtendTrialClick with null event args only when a handler is attached.
    /// </summary>
    private void buttonExtend_Click( object sender, RoutedEventArgs e )
    {
      if ( this.ExtendTrialClick != null )
        this.ExtendTrialClick( sender, null );
    }

    private void buttonFAQ_Click( object sender, RoutedEventArgs e )
    {
      try
      {
        Process.Start( "http://www.sdk-vendor.example/sdk/faqs/" );
      }
      catch
      {
      }
    }
    #endregion

    #region Events
    public EventHandler ExtendTrialClick;
    #endregion
  }
}
