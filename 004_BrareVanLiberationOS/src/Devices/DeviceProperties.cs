/*
 * Builds a device identifier from hardware values read through WMI. Manufacturer, model,
 * motherboard serial and processor ID are joined into one labelled string, hashed with SHA-1 and
 * cut down to a Guid, so the same four values always give the same Guid.
 */
using System;
using System.Linq;
using System.Text;

namespace BrareVan.Liberation.OS.Devices
{
	public class DeviceProperties
	{
		public static string Manufacturer()
			=> GetValueFromManagement("Win32_ComputerSystem", "Manufacturer");

		public static string Model()
			=> GetValueFromManagement("Win32_ComputerSystem", "Model");

		public static string CpuId()
			=> GetValueFromManagement("Win32_Processor", "ProcessorId");

		private static string GetValueFromManagement(string componentName, string fieldName)
			=> WmiQuery.GetValueFromManagement(componentName, fieldName);

		public static string MotherboardId()
			=> GetValueFromManagement("Win32_BaseBoard", "SerialNumber");


		public static Guid SimpleDeviceFingerPrint()
		{
			var mf = Manufacturer();
			var mdl = Model();
			var mb = MotherboardId();
			var pid = CpuId();

			var value = $"mf:{mf},model:{mdl},mb:{mb},pid:{pid}";
			return StringToGuid(value);
		}

		private static Guid StringToGuid(string value)
		{
			using (var sha1 = System.Security.Cryptography.SHA1.Create())
			{
				var bytes = sha1.ComputeHash(Encoding.UTF8.GetBytes(value));
				// SHA-1 gives 20 bytes and this Guid constructor needs exactly 16, so the last 4
				// bytes are dropped.
				var finalBytes = bytes.Take(16).ToArray();
				return new Guid(finalBytes);
			}
		}
	}
}
