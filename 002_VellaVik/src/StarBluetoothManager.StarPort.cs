/*
 * Exposes the StarPort Bluetooth operations (apply, connect, disconnect and load settings) as
 * Task<bool> values that can be awaited.
 */
using System;
using System.Threading.Tasks;

namespace VellaVik
{
	public sealed partial class StarBluetoothManager
	{
		readonly StarPort manager;

		Task<bool> applyAsync()
		{
			return manager.ApplyAsync().AsTask();
		}

		Task<bool> connectAsync()
		{
			return manager.ConnectAsync().AsTask();
		}

		Task<bool> disconnectAsync()
		{
			return manager.DisconnectAsync().AsTask();
		}

		Task<bool> loadAsync()
		{
			return manager.LoadSettingAsync().AsTask();
		}
	}
}
