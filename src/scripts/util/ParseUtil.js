// Helpers shared by the parser and tour scripts: labelled table cells, tag stripping, query
// parameters and the rows of the site's list pages.
class ParseUtil {
	// The types of the program's page and link objects (Person, Diary, Ashiato, ...).
	static get Objects() {
		return importNamespace('mixibrowse.Object');
	}

	// The HTML of the cell after the cell labelled label, or null.
	static Cell(html, label) {
		var m = new RegExp('<td class="label">' + label + '</td>\\s*<td[^>]*>([\\s\\S]*?)</td>').exec(html);
		return m ? m[1] : null;
	}

	// The text of an HTML fragment: <br> becomes a line break, other tags are dropped.
	static Text(fragment) {
		if (fragment == null) {
			return '';
		}
		return fragment.replace(/<br\s*\/?>/gi, '\r\n').replace(/<[^>]*>/g, '')
			.replace(/&lt;/g, '<').replace(/&gt;/g, '>').replace(/&quot;/g, '"')
			.replace(/&nbsp;/g, ' ').replace(/&amp;/g, '&').trim();
	}

	static CellText(html, label) {
		return ParseUtil.Text(ParseUtil.Cell(html, label));
	}

	// A parameter of the query in a URL or path, or null.
	static Query(url, name) {
		var m = new RegExp('[?&]' + name + '=([^&#]*)').exec(url);
		return m ? m[1] : null;
	}

	// The first whole number in a text, or -1.
	static Number(text) {
		var m = /\d+/.exec(text.replace(/,/g, ''));
		return m ? parseInt(m[0], 10) : -1;
	}

	// "title (3)" gives { text: 'title', count: 3 }; a text without a count gives count -1.
	static SplitCount(text) {
		var m = /^([\s\S]*?)\s*\((\d+)\)$/.exec(text);
		return m ? { text: m[1], count: parseInt(m[2], 10) } : { text: text, count: -1 };
	}

	// The id and name of the first person linked in an HTML fragment, or null.
	static PersonLink(fragment) {
		var m = /<a href="show_friend\.pl\?id=(\d+)">([^<]*)<\/a>/.exec(fragment || '');
		return m ? { id: m[1], name: ParseUtil.Text(m[2]) } : null;
	}

	// The rows of a list page, newest first: the time, the link's URL and text, and the note in
	// brackets after the link.
	static ListItems(html) {
		var re = /<tr><td>([^<]*)<\/td><td><a href="([^"]*)">([^<]*)<\/a>(?: \(([^)]*)\))?<\/td><\/tr>/g;
		var items = [];
		var m;
		while ((m = re.exec(html)) != null) {
			items.push({
				time: m[1],
				url: m[2].replace(/&amp;/g, '&'),
				text: ParseUtil.Text(m[3]),
				note: m[4] === undefined ? '' : m[4]
			});
		}
		return items;
	}

	// True when b is an object of the type named typeName that has the same id as a.
	static SamePage(a, b, typeName) {
		return b != null && b.GetType().Name == typeName && a.ID == b.ID;
	}
}
