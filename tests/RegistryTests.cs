/*
 * Tests RegistryValue's handling of hook entries under the store program's Hooks key, and
 * DbAction's generation of the QSRules interop assembly. Each test first builds the HKLM keys and
 * temp-folder files it relies on.
 */
using System;
using System.IO;
using MELDADEX.APP.Common;
using Microsoft.Win32;
using Xunit;

namespace MELDADEX.RMS.AddOn.Tests
{
	public class RegistryTests
	{
		const string Hooks = "SOFTWARE\\Microsoft\\Retail Management System\\Store Operations\\Hooks";
		const string ManagerPath = "SOFTWARE\\Microsoft\\Retail Management System\\Store Operations\\Manager\\Path";
		const string Utilities = "SOFTWARE\\Retail Realm\\RR RMS Utilities - Store";

		[Fact]
		public void HookIsAddedOnceFoundThenRemoved()
		{
			// The store program's Hooks key: two empty slots.
			Registry.LocalMachine.DeleteSubKeyTree(Hooks, false);
			using (RegistryKey hooks = Registry.LocalMachine.CreateSubKey(Hooks))
			{
				hooks.SetValue("Count", 0);
				hooks.CreateSubKey("1").SetValue("ObjectName", "");
				hooks.CreateSubKey("2").SetValue("ObjectName", "");
			}
			Hook hook = new Hook();
			hook.Caption = "Test";
			hook.ObjectName = "Test.Hook";
			hook.HookType = enHookType.StartPOS;

			// Adding the same hook twice succeeds both times but takes one slot, so Count ends at
			// 1.
			Assert.True(RegistryValue.AddHook(hook));
			Assert.True(RegistryValue.AddHook(hook));
			string path;
			short index;
			bool exists;
			RegistryValue.CheckHookExists(hook, out path, out index, out exists);
			Assert.True(exists);
			// The path from CheckHookExists is the slot's subkey, and StartPOS is expected there
			// as HookType "7".
			Assert.Equal("7", Convert.ToString(Registry.LocalMachine.OpenSubKey(path).GetValue("HookType")));
			Assert.Equal("1", Convert.ToString(Registry.LocalMachine.OpenSubKey(Hooks).GetValue("Count")));

			Assert.True(RegistryValue.RemoveHook(hook));
			RegistryValue.CheckHookExists(hook, out path, out index, out exists);
			Assert.False(exists);

			// With both slots taken, a third hook takes neither of them.
			Hook other = new Hook();
			other.ObjectName = "Other.Hook";
			Hook third = new Hook();
			third.ObjectName = "Third.Hook";
			RegistryValue.AddHook(hook);
			RegistryValue.AddHook(other);
			RegistryValue.AddHook(third);
			// With hook and other filling the two slots, other is still found after third is
			// added.
			RegistryValue.CheckHookExists(other, out path, out index, out exists);
			Assert.True(exists);
		}

		static string Store(bool withRules)
		{
			// The folder name carries the flag so the two setups do not share files, and any
			// QSRules.dll left from an earlier run is removed.
			string store = Path.Combine(Path.GetTempPath(), "store-" + withRules);
			Directory.CreateDirectory(store);
			File.Delete(Path.Combine(store, "QSRules.dll"));
			if (withRules)
				File.Copy(typeof(RegistryTests).Assembly.Location, Path.Combine(store, "QSRules.dll"));
			// The AddIns path ends in "/AddIns/", yet GetQSRulesPath is expected to give the store
			// folder plus "/QSRules.dll".
			Registry.LocalMachine.CreateSubKey(ManagerPath).SetValue("AddIns", store + "/AddIns/");
			Registry.LocalMachine.DeleteSubKeyTree(Utilities, false);
			// A stored version of 0.9 sits below the copied assembly's version, so an interop is
			// needed.
			Registry.LocalMachine.CreateSubKey(Utilities).SetValue("QSRulesVersion", "0.9");
			return store;
		}

		[Fact]
		public void InteropIsNeededGeneratedThenNotNeeded()
		{
			string store = Store(true);
			string interop = Path.Combine(Path.GetDirectoryName(typeof(DbAction).Assembly.Location), "RRQSRulesInterop.dll");
			// The interop goes next to DbAction's assembly, and is deleted so that generation has
			// to create it.
			File.Delete(interop);
			Assert.Equal(store + "/QSRules.dll", DbAction.GetQSRulesPath());
			Assert.True(DbAction.IsNeedToCreateQSRulesInterop());

			DbAction.GenerateInteropAssembly();
			Assert.True(File.Exists(interop));
			Assert.Equal("1.0.0.0", RegistryValue.GetData(Utilities, "QSRulesVersion"));
			Assert.False(DbAction.IsNeedToCreateQSRulesInterop());
		}

		[Fact]
		public void MissingRulesMakeGenerationThrowAndKeepTheStoredVersion()
		{
			Store(false);
			// Without QSRules.dll, generation throws and leaves the stored 0.9 unchanged.
			Assert.ThrowsAny<Exception>(() => DbAction.GenerateInteropAssembly());
			Assert.Equal("0.9", RegistryValue.GetData(Utilities, "QSRulesVersion"));
		}
	}
}
