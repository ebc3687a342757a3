// Profile pages (show_friend.pl?id=N) into the cached Person.
class person {
	Parse(path, html) {
		if (!/^show_friend\.pl\?/.test(path) || html.indexOf('<table class="profile"') < 0) {
			return null;
		}
		var O = ParseUtil.Objects;
		var page = cache.GetPerson(ParseUtil.Query(path, 'id'));
		page.Url = path;
		var nickname = /<span class="nickname">([^<]*)<\/span>/.exec(html);
		if (nickname) {
			var name = ParseUtil.SplitCount(nickname[1]);
			page.Name = name.text.replace(/Ç≥ÇÒ$/, '');
			if (name.count >= 0) {
				page.MyMixiCount = name.count;
			}
		}
		page.FullName = ParseUtil.CellText(html, 'ñºëO');
		var sex = ParseUtil.CellText(html, 'ê´ï ');
		page.Sex = sex == 'íjê´' ? O.Sex.Male : sex == 'èóê´' ? O.Sex.Female : O.Sex.Unknown;
		page.Location = ParseUtil.CellText(html, 'åªèZèä');
		var age = ParseUtil.Number(ParseUtil.CellText(html, 'îNóÓ'));
		if (age >= 0) {
			page.SetBirthYearFromAge(age);
		}
		page.Birthday = ParseUtil.CellText(html, 'íaê∂ì˙');
		var bloodTypes = { 'Aå^': O.BloodType.A, 'Bå^': O.BloodType.B, 'Oå^': O.BloodType.O, 'ABå^': O.BloodType.AB, 'ÇªÇÃëº': O.BloodType.Other };
		var bloodType = bloodTypes[ParseUtil.CellText(html, 'ååâtå^')];
		page.BloodType = bloodType === undefined ? O.BloodType.Unknown : bloodType;
		page.Hometown = ParseUtil.CellText(html, 'èoêgín');
		page.Hobby = ParseUtil.CellText(html, 'éÔñ°');
		page.Introduction = ParseUtil.CellText(html, 'é©å»è–âÓ');
		var photo = /<img src="([^"]*)" class="photo">/.exec(html);
		if (photo) {
			page.Photo = photo[1];
		}
		return page;
	}
}
