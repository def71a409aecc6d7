// The client script (HTMLEditor.js) in headless Chromium against the sample site and a page of its own.
const { describe, it, before, after } = require('node:test');
const assert = require('assert');
const fs = require('fs');
const os = require('os');
const path = require('path');
const { start, root } = require('./site');

const PAGE = `<%@ Page Language="C#" %><%@ Register TagPrefix="ed" Namespace="DrameTec.Editor" Assembly="DrameTec.Editor" %>
<html><head><script>var calls=[];function hk(o){calls.push('hot '+o.clientID)}function btn(o){calls.push('btn '+o.clientID)}</script></head>
<body><form runat="server"><ed:Editor ID="e1" runat="server" PreviewMode="true" Content="&lt;p&gt;a &lt;b&gt;bold&lt;/b&gt;&lt;/p&gt;">
<HotKeys><ed:HotKey Function="hk" Char="k" Ctrl="true" /></HotKeys><Buttons><ed:Custom ImageName="x.gif" OnClientClick="btn" ToolTip="Mine" /></Buttons></ed:Editor>
<ed:Editor ID="e2" runat="server" Appearance="lite" ShowQuickFormat="false" Content="second" /></form></body></html>`;

describe('editor client', () => {
  let site, errors;
  const dir = fs.mkdtempSync(path.join(os.tmpdir(), 'edsite'));
  before(async () => {
    fs.cpSync(path.join(root, 'web'), dir, { recursive: true });
    fs.writeFileSync(path.join(dir, 'T.aspx'), PAGE);
    site = await start(8201, dir, 'T.aspx');
  });
  after(async () => { await site.stop(); fs.rmSync(dir, { recursive: true, force: true }); });

  async function open(page) {
    const p = await site.browser.newPage();
    p.setDefaultTimeout(60000);
    errors = [];
    p.on('pageerror', e => errors.push(e.message));
    p.on('dialog', d => d.dismiss());
    await p.goto(site.url + page);
    await ready(p);
    return p;
  }
  const ready = p => p.waitForFunction(() => window.HTMLEditor && !HTMLEditor._CUROBJ_ &&
    document.querySelectorAll('.HE_editPanel iframe').length == document.querySelectorAll('.HE_editPanel').length);
  const html = (p, id) => p.evaluate(i => document.querySelector('#' + i + '_main iframe').contentDocument.body.innerHTML, id);
  const click = (p, id, sel) => p.frameLocator('#' + id + '_main iframe').locator(sel).click();
  // Sets the content of editor id and selects from offset `from` of the first text holding `first` to offset `to` of
  // the last text holding `last`.
  const select = (p, id, content, first, from, last, to) => p.evaluate(([id, content, first, from, last, to]) => {
    const editor = window['obj_' + id], doc = editor.getDocument(), range = doc.createRange();
    doc.body.innerHTML = content;
    const walker = doc.createTreeWalker(doc.body, NodeFilter.SHOW_TEXT);
    let node, start, end;
    while ((node = walker.nextNode())) {
      if (!start && node.data.includes(first)) start = node;
      if (node.data.includes(last)) end = node;
    }
    range.setStart(start, from);
    range.setEnd(end, to);
    editor.focusEditor();
    editor._select(range);
  }, [id, content, first, from, last, to]);

  it('starts, takes typing and commands, and posts the edited HTML', async () => {
    const p = await open('Default.aspx');
    assert.equal(await html(p, 'editor'), '<p>Hello, <b>world</b>!</p>');
    await click(p, 'editor', 'p');
    await p.keyboard.press('End'); await p.keyboard.type(' new');
    for (let i = 0; i < 3; i++) await p.keyboard.press('Shift+ArrowLeft');
    await p.click('img[title="Bold"]');
    await p.click('img[title="Bulleted List"]');
    await p.evaluate(() => obj_editor.getDocument().execCommand('foreColor', false, '#ff0000'));
    await p.click('img[title="Clear Foreground Color"]');
    assert.equal(await html(p, 'editor'), '<ul><li>Hello, <b>world</b>! <b>new</b></li></ul>');
    await p.click('img[title="Undo (Ctrl-z)"]');
    const edited = await html(p, 'editor');
    assert.match(edited, /<b><font color="#ff0000">new<\/font><\/b>/);
    await click(p, 'editor', 'li');
    await p.keyboard.press('Control+z');
    assert.notEqual(await html(p, 'editor'), edited);
    await p.keyboard.press('Control+y');
    assert.equal(await html(p, 'editor'), edited);
    await Promise.all([p.waitForNavigation(), p.click('text=SUBMIT')]);
    assert.equal(await p.textContent('h3'), 'ClickSubmit');
    assert.equal(await p.textContent('#posted'), edited);
    assert.deepEqual(errors, []);
  });

  it('keeps an edit made in HTML text and shows it read-only in Preview', async () => {
    const p = await open('T.aspx');
    await click(p, 'e1', 'p');
    await p.click('#e1_bottom >> text=HTML text');
    assert.equal(await p.inputValue('#e1_editPanel'), '<p>a <b>bold</b></p>');
    await p.fill('#e1_editPanel', '<p>src <i>it</i></p>');
    await p.click('#e1_bottom >> text=Design mode');
    assert.equal(await html(p, 'e1'), '<p>src <i>it</i></p>');
    await p.click('#e1_bottom >> text=Preview');
    await click(p, 'e1', 'i'); await p.keyboard.type('zz');
    assert.equal(await html(p, 'e1'), '<p>src <i>it</i></p>');
    assert.equal(await p.isVisible('#e1_top_but_1'), false);
    assert.deepEqual(errors, []);
  });

  it('follows the caret with toggles and indicator, sets Quick Formatting classes, runs hot keys and custom buttons', async () => {
    const p = await open('T.aspx');
    const bold = () => p.evaluate(() => [document.querySelector('#e1_top img[title$="Bold"]').getAttribute('but_status'), document.querySelector('#e1_top .HE_textind').style.fontWeight]);
    await click(p, 'e1', 'b'); await p.waitForTimeout(150);
    assert.deepEqual(await bold(), ['_a', 'bold']);
    await click(p, 'e1', 'p'); await p.keyboard.press('Home'); await p.waitForTimeout(150);
    assert.deepEqual(await bold(), ['_n', 'normal']);
    await p.click('#e1_qf label.qf_red');
    assert.equal(await html(p, 'e1'), '<p class="qf_red">a <b>bold</b></p>');
    await p.waitForTimeout(150);
    assert.equal(await p.textContent('#e1_qf .ST_current'), 'Red text');
    await select(p, 'e1', '<p>one x</p><p>two y</p>', 'one', 4, 'two', 3);
    await p.click('#e1_qf label.qf_red');
    assert.equal(await html(p, 'e1'), '<p>one <span class="qf_red">x</span></p><p><span class="qf_red">two</span> y</p>');
    await select(p, 'e1', '<p>aa <b>bb</b> cc</p>', 'aa', 0, 'bb', 2);
    await p.click('#e1_qf label.qf_red');
    assert.equal(await html(p, 'e1'), '<p><span class="qf_red">aa <b>bb</b></span> cc</p>');
    await p.keyboard.press('Control+k');
    await p.click('img[title="Mine"]');
    assert.deepEqual(await p.evaluate(() => calls), ['hot e1', 'btn e1']);
    assert.deepEqual(errors, []);
  });

  it('applies direction, paragraph, clear styles, not-editable and case to each block of a selection', async () => {
    const p = await open('T.aspx');
    const run = async (title, content, first, from, last, to) => {
      await select(p, 'e1', content, first, from, last, to);
      await p.click(`#e1_top img[title="${title}"]`);
      await p.waitForTimeout(100);
      return html(p, 'e1');
    };
    await select(p, 'e1', '<p>d1</p><p>d2</p>', 'd1', 0, 'd1', 0);
    await p.keyboard.press('Control+a');
    await p.click('#e1_top img[title="Direction right to left"]');
    assert.equal(await html(p, 'e1'), '<p dir="rtl">d1</p><p dir="rtl">d2</p>');
    assert.equal(await run('Make paragraph', '<h1>first head</h1><h2>second head</h2>', 'first', 0, 'second', 11), '<p>first head</p><p>second head</p>');
    assert.equal(await run('Remove Format', '<p style="color: red;">aa <b>bb</b></p><p class="qf_note">cc <i>dd</i></p>', 'bb', 0, 'cc', 2),
      '<p><span style="color: red;">aa </span>bb</p><p>cc<span class="qf_note"> <i>dd</i></span></p>');
    assert.equal(await run('Mark selection as not editable', '<p>one x</p><p>two y</p>', 'one', 4, 'two', 3),
      '<p>one <span contenteditable="false">x</span></p><p><span contenteditable="false">two</span> y</p>');
    assert.equal(await run('Convert to upper case', '<p>straße und x</p>', 'stra', 0, 'und', 10), '<p>STRASSE UND x</p>');
    assert.equal(await p.evaluate(() => obj_e1.getDocument().getSelection().toString()), 'STRASSE UND');
    assert.deepEqual(errors, []);
  });

  it('posts every editor of the page when one of them submits', async () => {
    const p = await open('T.aspx');
    await click(p, 'e2', 'body'); await p.keyboard.press('End'); await p.keyboard.type(' two');
    await Promise.all([p.waitForNavigation(), p.click('#e2_bottom >> text=SUBMIT')]);
    await ready(p);
    assert.equal(await html(p, 'e1'), '<p>a <b>bold</b></p>');
    assert.equal(await html(p, 'e2'), 'second two');
  });

  it('cleans HTML pasted from Word', async () => {
    const p = await open('T.aspx');
    await click(p, 'e1', 'p'); await p.keyboard.press('End');
    await p.evaluate(() => {
      const t = new DataTransfer();
      t.setData('text/html', '<html><body><!--StartFragment--><span class=MsoNormal style="mso-bidi:x;color:red" lang=EN>W<o:p></o:p></span>' +
        "<span class='MsoNormal' style='mso-x:1;font-family:\"Arial\"' lang='EN'>Z</span><!--EndFragment--></body></html>");
      obj_e1.getDocument().body.dispatchEvent(new ClipboardEvent('paste', { clipboardData: t, bubbles: true, cancelable: true }));
    });
    assert.equal(await html(p, 'e1'), '<p>a <b>bold</b><span style="color: red;">W</span><span style="font-family: Arial;">Z</span></p>');
    assert.equal(await p.evaluate(() => obj_e1._cleanWord("<p style='mso-x:1;font-family:\"Arial\"'>Z</p>")), '<p style=\'font-family:"Arial"\'>Z</p>');
  });
});
