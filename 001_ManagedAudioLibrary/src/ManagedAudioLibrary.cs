/*
 * Declares the public contracts of an audio library: an enum choosing between two IMD test
 * standards, an interface that configures and drives analog output channels, small interfaces that
 * set stepped-sine, single-tone and dual-tone measurement parameters, and one that exposes a
 * native pointer. Bool parameters and returns carry MarshalAs attributes so they cross interop as
 * one byte.
 */
namespace ManagedAudioLibrary {
        /// <summary>
        /// Explicit values pin each member's numeric code; ccif is 0, so a default-initialized
        /// ImdType reads as ccif.
        /// </summary>
        public enum ImdType {
		smpte = 1, 
		ccif = 0
	}
	public interface IAoConfiguration {
		void SetAoRange( ushort ch, double peak2peak );
		double GetAoRange( ushort ch );
		/// <summary>
		/// U1 marshals the flag as a single byte instead of the default four-byte Win32 BOOL.
		/// </summary>
		void SetAoPseudoDifferential( ushort ch, [ System.Runtime.InteropServices.MarshalAs( System.Runtime.InteropServices.UnmanagedType.U1 ) ] bool enable );
		/// <summary>
		/// The same one-byte rule applies to the returned bool.
		/// </summary>
		[ return : System.Runtime.InteropServices.MarshalAs( System.Runtime.InteropServices.UnmanagedType.U1 ) ]
		bool GetAoPseudoDifferential( ushort ch );
		void SetAoUpdateRate( double sampleRate );
		double GetAoUpdateRate();
		void WriteDataOneChannel( ushort ch, double[] data, uint lengthPerChannel );
		void WriteDataDualChannel( ushort ch0, ushort ch1, double[] data, uint lengthPerChannel );
		void WriteDataAllChannel( double[] data, uint lengthPerChannel );
		void WriteContinuousSingleToneOneChannel( ushort ch, double frequency, double amplitude );
		void WriteContinuousSingleToneDualChannel( ushort ch0, ushort ch1, double frequency, double amplitude );
		void WriteContinuousSingleToneAllChannel( double frequency, double amplitude );
		void WriteContinuousDualToneOneChannel( ushort ch, double frequency1, double frequency2, double amplitude1, double ampRatioF1toF2 );
		void WriteContinuousDualToneDualChannel( ushort ch0, ushort ch1, double frequency1, double frequency2, double amplitude1, double ampRatioF1toF2 );
		void WriteContinuousDualToneAllChannel( double frequency1, double frequency2, double amplitude1, double ampRatioF1toF2 );
		void WriteContinuousMultiToneOneChannel( ushort ch, MultiToneWaveform waveform );
		void WriteContinuousMultiToneDualChannel( ushort ch0, ushort ch1, MultiToneWaveform waveform );
		void WriteContinuousMultiToneAllChannel( MultiToneWaveform waveform );

		void StopContinuousOutput();
	}
	
	public interface ISteppedSineDataProperty {
		void SetTransientCounts( uint transientCounts );
		void OptimizeSpectrumLength( [ System.Runtime.InteropServices.MarshalAs( System.Runtime.InteropServices.UnmanagedType.U1 ) ] bool enable );
	}

	public interface ISingleToneDataProperty {
		void SetTargetToneFrequency( double frequency, double sampleRate );
	}

	public interface IDualToneDataProperty {
		void SetTargetToneFrequency( double frequency1, double frequency2, double sampleRate );
	}

	public interface IUnmanagedHandler {
		/// <summary>
		/// Returns a raw System.IntPtr, so the caller gets an untyped native address.
		/// </summary>
		System.IntPtr GetNativePtr();
	}
}
