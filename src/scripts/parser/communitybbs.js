// Community topic pages (view_bbs.pl?id=N&comm_id=M) into the cached CommunityBBS.
class communitybbs {
	Parse(path, html) {
		if (!/^view_bbs\.pl\?/.test(path) || html.indexOf('<table class="bbs"') < 0) {
			return null;
		}
		var page = cache.GetCommunityBBS(ParseUtil.Query(path, 'id'));
		page.Url = path;
		page.Name = ParseUtil.CellText(html, 'タイトル');
		var community = /<div class="community"><a href="view_community\.pl\?id=(\d+)">([^<]*)<\/a>/.exec(html);
		if (community) {
			page.CommunityID = community[1];
			page.CommunityName = community[2];
		}
		page.Time = ParseUtil.CellText(html, '日付');
		var author = ParseUtil.PersonLink(ParseUtil.Cell(html, '作成者'));
		if (author) {
			page.PersonID = author.id;
			page.PersonName = author.name;
		}
		page.Value = ParseUtil.CellText(html, '本文');
		var comments = /<div class="comments">[^(<]*\((\d+)\)/.exec(html);
		if (comments) {
			page.CommentCount = parseInt(comments[1], 10);
		}
		return page;
	}
}
