/*
 * Wraps a remote settings object behind ordinary C# properties by sending numbered requests over a
 * shared IPC channel. Every member sends the instance's id with a fixed member number. A getter
 * queues a read request, runs the exchange with ExecuteRemote, then reads the reply with Receive.
 * A setter queues a write request and sends the value before running the exchange. Because the
 * calls to c must come in this order, two members should not use the same channel at the same
 * time.
 */
namespace TORMENEX.easyPDF.Printer
{
	public class IESetting
	{
		internal IPC c;
		internal int id;
		/// <summary>
		/// Instances are created only inside the assembly, from an existing channel and object id.
		/// Every member uses this pair, so the id must refer to a live remote object on that
		/// channel.
		/// </summary>
		internal IESetting( IPC a_c, int a_id ) { c=a_c; id=a_id; }		
		public void Save( )
		{	c.CallMethod( id, 1 );	c.ExecuteRemote( );	}		
		public string Header
		{
			// Receive comes after ExecuteRemote because the reply exists only once the exchange
			// has run.
			get { c.GetProperty( id, 2 );	c.ExecuteRemote( );	string l;	c.Receive( out l );	return l; }			
			// The value is sent before ExecuteRemote so that it goes out with the write request.
			set { c.SetProperty( id, 2 );	c.Send( value );	c.ExecuteRemote( ); }
		}		
		public string Footer
		{
			get { c.GetProperty( id, 3 );	c.ExecuteRemote( );	string l;	c.Receive( out l );	return l; }			
			set { c.SetProperty( id, 3 );	c.Send( value );	c.ExecuteRemote( ); }
		}		
		public double MarginLeft
		{
			get { c.GetProperty( id, 4 );	c.ExecuteRemote( );	double l;	c.Receive( out l );	return l; }			
			set { c.SetProperty( id, 4 );	c.Send( value );	c.ExecuteRemote( ); }
		}		
		public double MarginTop
		{
			get { c.GetProperty( id, 5 );	c.ExecuteRemote( );	double l;	c.Receive( out l );	return l; }			
			set { c.SetProperty( id, 5 );	c.Send( value );	c.ExecuteRemote( ); }
		}		
		public double MarginRight
		{
			get { c.GetProperty( id, 6 );	c.ExecuteRemote( );	double l;	c.Receive( out l );	return l; }			
			set { c.SetProperty( id, 6 );	c.Send( value );	c.ExecuteRemote( ); }
		}		
		public double MarginBottom
		{
			get { c.GetProperty( id, 7 );	c.ExecuteRemote( );	double l;	c.Receive( out l );	return l; }			
			set { c.SetProperty( id, 7 );	c.Send( value );	c.ExecuteRemote( ); }
		}		
		public bool PrintBGColor
		{
			get { c.GetProperty( id, 8 );	c.ExecuteRemote( );	bool l;	c.Receive( out l );	return l; }			
			set { c.SetProperty( id, 8 );	c.Send( value );	c.ExecuteRemote( ); }
		}		
		public bool DisableScriptDebugger
		{
			get { c.GetProperty( id, 9 );	c.ExecuteRemote( );	bool l;	c.Receive( out l );	return l; }			
			set { c.SetProperty( id, 9 );	c.Send( value );	c.ExecuteRemote( ); }
		}		
		public bool DisplayErrorDialogOnEveryError
		{
			get { c.GetProperty( id, 10 );	c.ExecuteRemote( );	bool l;	c.Receive( out l );	return l; }			
			set { c.SetProperty( id, 10 );	c.Send( value );	c.ExecuteRemote( ); }
		}		
		public bool ShrinkToFit
		{
			get { c.GetProperty( id, 11 );	c.ExecuteRemote( );	bool l;	c.Receive( out l );	return l; }			
			set { c.SetProperty( id, 11 );	c.Send( value );	c.ExecuteRemote( ); }
		}
	}
}
namespace TORMENEX.easyPDF.Printer
{
	/// <summary>
	/// Exposes only members 9 and 10, the same numbers IESetting uses for these two flags.
	/// </summary>
	public class IEExtendedSetting
	{
		internal IPC c;
		internal int id;
		/// <summary>
		/// Built the same way as IESetting, from a channel and an id.
		/// </summary>
		internal IEExtendedSetting( IPC a_c, int a_id ) { c=a_c; id=a_id; }		
		public void Save( )
		{	c.CallMethod( id, 1 );	c.ExecuteRemote( );	}		
		public bool DisableScriptDebugger
		{
			get { c.GetProperty( id, 9 );	c.ExecuteRemote( );	bool l;	c.Receive( out l );	return l; }			
			set { c.SetProperty( id, 9 );	c.Send( value );	c.ExecuteRemote( ); }
		}		
		public bool DisplayErrorDialogOnEveryError
		{
			get { c.GetProperty( id, 10 );	c.ExecuteRemote( );	bool l;	c.Receive( out l );	return l; }			
			set { c.SetProperty( id, 10 );	c.Send( value );	c.ExecuteRemote( ); }
		}
	}
}
