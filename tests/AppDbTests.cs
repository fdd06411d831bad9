/*
 * Checks that AppDb offers only the actions that fit the stored database version. It builds an
 * application at version 2.0 with five actions and reads back the action list for several stored
 * versions.
 */
using System.Linq;
using MELDADEX.APP.Common.Helper;
using MELDADEX.RMSPOP.Common;
using Xunit;

namespace MELDADEX.RMS.AddOn.Tests
{
	public class AppDbTests
	{
		static DbActionEnum[] Offered(double dbVersion)
		{
			AppDb app = new AppDb(7, "Test", 2.0,
				new AppDb.AppDbAction(DbActionEnum.Install, 2.0, ""),
				new AppDb.AppDbAction(DbActionEnum.Upgrade, 2.0, ""),
				new AppDb.AppDbAction(DbActionEnum.Fix, 2.0, ""),
				new AppDb.AppDbAction(DbActionEnum.Script, 2.0, ""),
				new AppDb.AppDbAction(DbActionEnum.Remove, 0, ""));
			app.DbVersion = dbVersion;
			// GetActionList returns untyped items, so they are cast back to DbActionEnum before
			// the arrays are compared.
			return app.GetActionList().Cast<DbActionEnum>().ToArray();
		}

		[Fact]
		public void ActionListFitsTheDatabaseVersion()
		{
			// Against an application at 2.0: a stored 0 offers only Install, 1.5 offers Upgrade
			// and Remove, an equal 2.0 offers Fix, Script and Remove, and a newer 3.0 offers only
			// Remove.
			Assert.Equal(new[] { DbActionEnum.Install }, Offered(0));
			Assert.Equal(new[] { DbActionEnum.Upgrade, DbActionEnum.Remove }, Offered(1.5));
			Assert.Equal(new[] { DbActionEnum.Fix, DbActionEnum.Script, DbActionEnum.Remove }, Offered(2.0));
			Assert.Equal(new[] { DbActionEnum.Remove }, Offered(3.0));
		}
	}
}
