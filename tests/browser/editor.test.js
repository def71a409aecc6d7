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
    await p.keyboard.press('Control+k');
    await p.click('img[title="Mine"]');
    assert.deepEqual(await p.evaluate(() => calls), ['hot e1', 'btn e1']);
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
      t.setData('text/html', '<html><body><!--StartFragment--><span class=MsoNormal style="mso-bidi:x;color:red" lang=EN>W<o:p></o:p></span><!--EndFragment--></body></html>');
      obj_e1.getDocument().body.dispatchEvent(new ClipboardEvent('paste', { clipboardData: t, bubbles: true, cancelable: true }));
    });
    assert.equal(await html(p, 'e1'), '<p>a <b>bold</b><span style="color: red;">W</span></p>');
  });
});
