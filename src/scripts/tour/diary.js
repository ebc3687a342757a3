// ÅV‚Ì“ú‹L: the newest diaries of friends.
class diary {
	GetTourPages() {
		return ['new_friend_diary.pl'];
	}

	Check(url, html) {
		var O = ParseUtil.Objects;
		return ParseUtil.ListItems(html).map(function (item) {
			var page = new O.Diary(ParseUtil.Query(item.url, 'id'));
			page.Url = item.url;
			page.Name = item.text;
			page.PersonName = item.note;
			page.PersonID = ParseUtil.Query(item.url, 'owner_id');
			page.Time = item.time;
			return page;
		});
	}

	IsSameObject(a, b) {
		return ParseUtil.SamePage(a, b, 'Diary');
	}
}
