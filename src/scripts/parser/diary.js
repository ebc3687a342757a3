// Diary pages (view_diary.pl?id=N&owner_id=M) into the cached Diary.
class diary {
	Parse(path, html) {
		if (!/^view_diary\.pl\?/.test(path) || html.indexOf('<table class="diary"') < 0) {
			return null;
		}
		var page = cache.GetDiary(ParseUtil.Query(path, 'id'));
		page.Url = path;
		var title = ParseUtil.CellText(html, 'タイトル');
		page.Name = title;
		page.Value = title;
		page.Time = ParseUtil.CellText(html, '日付');
		var owner = ParseUtil.PersonLink(/<div class="owner">[\s\S]*?<\/div>/.exec(html));
		if (owner) {
			page.PersonID = owner.id;
			page.PersonName = owner.name;
		}
		var comments = /<div class="comments">[^(<]*\((\d+)\)/.exec(html);
		if (comments) {
			page.CommentCount = parseInt(comments[1], 10);
		}
		return page;
	}
}
