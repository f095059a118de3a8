/*
 * Caches the layout of a latency graph canvas: three bands stacked from the top for the critical
 * level, the warning level and the remainder, plus vertical scale factors. SplitSymbol recomputes
 * them only when the canvas size or the latency scale maximum has changed, and sets bwl true only
 * on a call that recomputed.
 */
namespace IxdaRex
{
	using System;
	using System.Windows;
	using System.Windows.Controls;
	
	public class PluginSerializer
	{
		public Rect wrapperCount;
		public Rect addressAvailable;
		public Rect lockDisposed;
		
		private double _vertUnitsPerMs;
		private double _vertTotalMs;
		private DeviceEditor _canvasSize;
		public bool bwl;
		public BuilderInfo.QueueSite bwm;
		
		public double VertUnitsPerMs
		{
			get { return _vertUnitsPerMs; }
			set { _vertUnitsPerMs = value; }
		}
		
		public double VertTotalMs
		{
			get { return _vertTotalMs; }
			set { _vertTotalMs = value; }
		}
		
		public DeviceEditor CanvasSize
		{
			get { return _canvasSize; }
			set { _canvasSize = value; }
		}
		
		public void SplitSymbol(CommandScope canvas,
			PackageSerializer graphContainer)
		{
			DeviceEditor size = canvas.SelectPackage;
			
			bwl = false;
			if ( !size.Equals(CanvasSize) ||
				graphContainer.LatencyScaleMax !=
				graphContainer.GraphVM.IncreaseToolbar())
			{
				bwl = true;
				
				graphContainer.LatencyScaleMax = graphContainer.GraphVM.IncreaseToolbar();
				graphContainer.MaxPktLossPc =
					graphContainer.DisplaySettings.LostPacketPc;
				
				bwm =
					graphContainer.GraphVM.RemoveProcess(
						graphContainer.DisplaySettings,
						(float) canvas.ActualHeight);
				
				CanvasSize = size;
				
				VertTotalMs = graphContainer.LatencyScaleMax -
					graphContainer.LatencyScaleMin;
				// A 0 to 200 ms scale on a canvas 100 units high gives 0.5 units per ms.
				VertUnitsPerMs = canvas.ActualHeight / VertTotalMs;
				
				this.wrapperCount = new Rect(0, 0,
					canvas.ActualWidth, 0);
				this.addressAvailable = new Rect(0, 0,
					canvas.ActualWidth, 0);
				lockDisposed = new Rect(0, 0,
					canvas.ActualWidth, 0);
				
				double offset = 0;
				CalculateBandHeight(ref lockDisposed,
					canvas.LatencyLevelCrit,
					canvas);
				offset = lockDisposed.Height;
				
				this.addressAvailable.Y = offset;
				CalculateBandHeight(ref this.addressAvailable,
					canvas.LatencyLevelWarn,
					canvas);
				
				offset += this.addressAvailable.Height;
				
				// The remainder band starts below the other two and fills the rest; if they reach
				// the bottom it keeps zero height.
				if (offset < canvas.ActualHeight)
				{
					this.wrapperCount.Y = offset;
					this.wrapperCount.Height =
						canvas.ActualHeight - offset;
				}
			}
		}
		
		private void CalculateBandHeight(ref Rect band,
			double level,
			CommandScope canvas)
		{
			double levelAboveMin = level - canvas.RegisterIcon;
			float range = canvas.LoadConnection
								 - canvas.RegisterIcon;
			
			double height = 0;
			if (levelAboveMin <= range)
			{
				// Height is the distance from the top down to the level, minus where the band
				// starts, floored at zero; a level above the range top gives zero. With min 0, max
				// 200, height 100: critical 150 gives 25, warning 100 starting at 25 gives 50 - 25
				// = 25.
				height = (1 - levelAboveMin / range) * canvas.ActualHeight;
				height -= band.Y;
				if (height < 0) height = 0;
			}
			
			band.Height = height;
		}
		
	}
}  // namespace IxdaRex
