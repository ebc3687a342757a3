// Community pages (view_community.pl?id=N) into the cached Community.
class community {
	Parse(path, html) {
		if (!/^view_community\.pl\?/.test(path) || html.indexOf('<table class="community"') < 0) {
			return null;
		}
		var page = cache.GetCommunity(ParseUtil.Query(path, 'id'));
		page.Url = path;
		page.Name = ParseUtil.CellText(html, 'コミュニティ名');
		var photo = /<img src="([^"]*)" class="photo">/.exec(html);
		if (photo) {
			page.Photo = photo[1];
		}
		page.OpenDate = ParseUtil.CellText(html, '開設日');
		var administrator = ParseUtil.PersonLink(ParseUtil.Cell(html, '管理人'));
		if (administrator) {
			page.AdministratorID = parseInt(administrator.id, 10);
		}
		page.Category = community.Category(ParseUtil.CellText(html, 'カテゴリ'));
		page.MemberCount = Math.max(ParseUtil.Number(ParseUtil.CellText(html, 'メンバー数')), 0);
		page.Level = Math.max(['誰でも参加可能', '管理人の承認が必要'].indexOf(ParseUtil.CellText(html, '参加条件')), 0);
		page.Details = ParseUtil.CellText(html, 'コミュニティの説明');
		return page;
	}

	// The index of the category's name in the program's own table (CommunityCategory).
	static Category(name) {
		var type = System.Type.GetType('mixibrowse.Object.CommunityCategory, mixibrowse');
		return System.Activator.CreateInstance(type, true).Parse(name);
	}
}
